/*
 * Service contract that pairs an environment-configuration call with request/response command
 * execution, both returning ValueTask.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace PowerShellUniversal
{
    [ServiceContract]
    public interface ITerminalServiceGrpc
    {
        ValueTask SetEnvironment(EnvironmentConfig config);
        ValueTask<TerminalCommandResponse> ExecuteCommandAsync(TerminalCommandRequest request); 
    }

}
