/*
 * Service contract, extending IChildProcess, for driving a dashboard server. Its calls start the
 * dashboard, pass startup info and session ids, execute endpoints, find assets, check sessions,
 * register endpoints, and read diagnostics, startup errors and the title.
 */
using System.ServiceModel;
using System.Threading.Tasks;
 
namespace PowerShellUniversal
{
    [ServiceContract()]
    public interface IDashboardServer : IChildProcess
    {
        ValueTask StartDashboard();

        /// <summary>
        /// StringRequest and BoolRequest act as single-value wrappers for both arguments and
        /// results across this contract.
        /// </summary>
        ValueTask<StringRequest> StartupInfo(DashboardStartup message);

        ValueTask SetSessionId(DashboardSetSessionId sessionId);

        ValueTask RequestStateResponse(DashboardRequestStateResponse message);

        ValueTask<StringRequest> GetDashboard(DashboardInfo message);

        ValueTask<DashboardExecuteEndpointResponse> ExecuteEndpoint(DashboardExecuteEndpointRequest request);

        ValueTask<StringRequest> FindAsset(StringRequest message);

        ValueTask<BoolRequest> SessionExists(StringRequest id);

        ValueTask<DashboardDiagnostics> GetDiagnostics();

        ValueTask Continue(StringRequest id);

        ValueTask<StringRequest> GetStartupError();

        ValueTask<StringRequest> GetTitle();

        ValueTask RegisterEndpoint(RegisterEndpoint request);

    }
}
