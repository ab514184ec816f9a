using System;
using System.Collections.Concurrent;
using System.Management.Automation.Runspaces;
using System.Threading;
using System.Threading.Tasks;
using PowerShellUniversal;

namespace UniversalDashboard.Services
{
    /// <summary>
    /// A pool of opened runspaces built from one session state. GetRunspace leases one, and the
    /// lease goes back to the pool when it is disposed. At most MaxRunspaces are out at a time; a
    /// persistent environment shares a single runspace, and with recycling each runspace is used
    /// once.
    /// </summary>
    public class UDRunspaceFactory : IUDRunspaceFactory
    {
        private readonly ExecutionEnvironment _environment;
        private readonly ConcurrentBag<Runspace> _idle = new ConcurrentBag<Runspace>();
        private readonly SemaphoreSlim _available;
        private InitialSessionState _initialSessionState;
        private Guid _poolVersion = Guid.NewGuid();

        public UDRunspaceFactory(InitialSessionState initialSessionState, IClient client, ExecutionEnvironment environment)
        {
            _initialSessionState = initialSessionState;
            _environment = environment ?? new ExecutionEnvironment();
            _available = new SemaphoreSlim(_environment.PersistentRunspace ? 1 : Math.Max(1, _environment.MaxRunspaces));
        }

        public RunspaceReference GetRunspace()
        {
            _available.Wait();
            try
            {
                if (!_idle.TryTake(out var runspace))
                {
                    runspace = CreateRunspace();
                }

                return new RunspaceReference(this, runspace, _poolVersion);
            }
            catch
            {
                _available.Release();
                throw;
            }
        }

        public Task<RunspaceReference> GetRunspaceAsync()
        {
            return Task.Run(GetRunspace);
        }

        public void ReturnRunspace(RunspaceReference runspace)
        {
            if (runspace.PoolVersion != _poolVersion || _environment.RunspaceRecycling || runspace.Runspace.RunspaceStateInfo.State != RunspaceState.Opened)
            {
                runspace.Runspace.Dispose();
            }
            else
            {
                _idle.Add(runspace.Runspace);
            }

            _available.Release();
        }

        /// <summary>
        /// Closes the idle runspaces; leased ones are closed when they come back.
        /// </summary>
        public void ResetPool()
        {
            _poolVersion = Guid.NewGuid();
            while (_idle.TryTake(out var runspace))
            {
                runspace.Dispose();
            }
        }

        public void UpdateSessionState(InitialSessionState initialSessionState)
        {
            _initialSessionState = initialSessionState;
            ResetPool();
        }

        public void Dispose()
        {
            ResetPool();
        }

        private Runspace CreateRunspace()
        {
            var runspace = RunspaceFactory.CreateRunspace(_initialSessionState);
            runspace.Open();
            return runspace;
        }
    }
}
