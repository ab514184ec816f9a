/*
 * Service contract for managing a child process: listing its runspaces and loaded assemblies,
 * resetting its runspace pool, and restarting it.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace PowerShellUniversal
{
    [ServiceContract]
    public interface IChildProcess
    {
        ValueTask<List<ChildRunspace>> GetRunspaces();
        ValueTask<List<ChildProcessAssembly>> GetAssemblies();
        ValueTask ResetRunspacePool();
        void Restart();
    }
}
