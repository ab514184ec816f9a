/*
 * Typed store of IModel items: get all or by long id, insert, update, delete, flush, and query
 * through the IUaQueryable members.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PowerShellUniversal
{
    public interface ITable<T> : IUaQueryable<T> where T : IModel
    {
        IEnumerable<T> Get();
        T Get(long id);
        T Insert(T item);
        void Delete(T item);
        /// <summary>
        /// The delegate receives an IQueryable and returns the items to delete.
        /// </summary>
        void DeleteRange(Func<IQueryable<T>, IEnumerable<T>> query);
        void Update(T item);
        void Flush(T item);
        IDisposableQueryable<T> NewQuery();
        IEnumerable<T> Query(Func<IUaQueryable<T>, IEnumerable<T>> query);
    }
}
