/*
 * Hosts API endpoints: adds and removes endpoints, runs an HTTP request with a bool outcome, and
 * restarts, stops, resets runspace pools or refreshes session state.
 */
using PowerShellUniversal;
using System.Threading.Tasks;

namespace UniversalAutomation
{
    public interface IApiService
    {
        Task AddEndpointAsync(Endpoint endpoint);
        Task<bool> ExecuteAsync(Microsoft.AspNetCore.Http.HttpContext httpContext);
        Task RemoveEndpointAsync(Endpoint endpoint);
        Task RestartAsync();
        Task RestartAsync(ExecutionEnvironment environment);
        Task StopAsync();
        Task ResetRunspacePools();
        Task UpdateSessionState();
    }
}
