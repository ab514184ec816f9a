/*
 * Service contract for a child process that hosts API endpoints. It inherits the runspace,
 * assembly and restart operations from IChildProcess and adds environment setup, start and stop,
 * request execution with cancellation, and adding or removing endpoints.
 */
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace PowerShellUniversal
{
    [ServiceContract]
    public interface IApiProxy : IChildProcess
    {
        ValueTask<StringRequest> SetEnvironment(EnvironmentConfig environmentConfig);
        ValueTask<ApiResponse> ExecuteAsync(ApiRequest request, CancellationToken cancellationToken);
        Task StartAsync(ExecutionEnvironment executionEnvironment);
        Task StopAsync();
        ValueTask AddEndpointAsync(Endpoint endpoint);
        ValueTask RemoveEndpointAsync(Endpoint endpoint);
        ExecutionEnvironment Environment { get; set; }
    }
}
