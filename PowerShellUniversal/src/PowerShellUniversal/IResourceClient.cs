/*
 * Generic asynchronous create, read, update and delete for any IModel, keyed by its long Id.
 * Create and update return the resource, while delete returns nothing.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PowerShellUniversal
{
    public interface IResourceClient
    {
        ValueTask DeleteAsync<T>(long id) where T : IModel;
        ValueTask<T> CreateAsync<T>(T resource) where T : IModel;
        ValueTask<T> GetAsync<T>(long id) where T : IModel;
        ValueTask<IEnumerable<T>> GetAsync<T>() where T : IModel;
        ValueTask<T> UpdateAsync<T>(T resource) where T : IModel;
    }
}
