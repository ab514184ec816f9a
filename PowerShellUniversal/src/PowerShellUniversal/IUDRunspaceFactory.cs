/*
 * Hands out RunspaceReference objects synchronously or asynchronously and takes them back through
 * ReturnRunspace; ResetPool and UpdateSessionState act on the pool and its InitialSessionState.
 */
using System;
using System.Management.Automation.Runspaces;
using System.Threading.Tasks;

namespace PowerShellUniversal
{
    public interface IUDRunspaceFactory : IDisposable
    {
        void ResetPool();
        RunspaceReference GetRunspace();
        Task<RunspaceReference> GetRunspaceAsync();
        void ReturnRunspace(RunspaceReference runspace);
        void UpdateSessionState(InitialSessionState initialSessionState);
    }
}
