/*
 * Child-process contract for executing a script request, cancelling the job and shutting the
 * server down.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace PowerShellUniversal
{
    [ServiceContract()]
    public interface IJobServer : IChildProcess
    {
        ValueTask<ExecuteScriptResponse> ExecuteScript(ExecuteScriptRequest request);

        ValueTask CancelJob();

        ValueTask ShutdownServer();
    }
}
