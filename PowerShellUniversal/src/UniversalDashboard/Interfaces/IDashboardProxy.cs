/*
 * Describes a per-dashboard proxy that is also an IChildProcess. Through it a host fetches
 * dashboard content, executes and registers endpoints, finds assets, maps connections to sessions
 * and pages, and reads diagnostics and the title.
 */
using PowerShellUniversal;
using System;
using System.Collections;
using System.Threading.Tasks;

namespace UniversalDashboard.Interfaces
{
    public interface IDashboardProxy : PowerShellUniversal.IChildProcess
    {        
        /// <summary>
        /// The session, page, roles, app token and claims principal are all passed in together, and
        /// the result comes back as an untyped Hashtable.
        /// </summary>
        Task<Hashtable> GetDashboard(Guid sessionId, string pageId, string[] roles, string appToken, System.Security.Claims.ClaimsPrincipal claimsPrincipal);
        ValueTask<DashboardDiagnostics> GetDiagnostics();
        long Id { get; set; }
        void Start(PowerShellUniversal.Dashboard fileName);
        void Refresh(PowerShellUniversal.Dashboard fileName);
        void Stop();
        /// <summary>
        /// Endpoint execution and registration return ValueTask, while the session members return
        /// Task.
        /// </summary>
        ValueTask<DashboardExecuteEndpointResponse> ExecuteEndpoint(DashboardExecuteEndpointRequest request);
        ValueTask RegisterEndpoint(RegisterEndpoint request);
		Task<string> FindAsset(string asset);
		Task RequestSessionState(string requestId, string body);
		Task<bool> SessionExists(string sessionId);
		Task SetSessionId(string connectionId, string sessionId, string pageId);
		Task Continue(string id);
		Task<StringRequest> GetTitle();
    }
}
