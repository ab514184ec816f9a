/*
 * Handles an HttpContext for endpoint documentation and returns a Task<bool>; CacheDocs is a
 * separate call with no arguments.
 */
using Microsoft.AspNetCore.Http;
using System.Threading.Tasks;

namespace PowerShellUniversal
{
    public interface IEndpointDocService
    {
        Task<bool> Handle(HttpContext context);

        void CacheDocs();
    }
}
