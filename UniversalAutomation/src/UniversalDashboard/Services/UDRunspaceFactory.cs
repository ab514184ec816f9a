/*
 * Keeps a pool of opened runspaces built from one InitialSessionState. GenerateInitialSessionState
 * copies an existing session's modules, its functions that come from no module, and its writable
 * global variables into a new state, which the constructor or UpdateSessionState installs. The
 * _available semaphore counts free lease slots. GetRunspace takes a slot and reuses an idle
 * runspace or opens a new one; ReturnRunspace gives the slot back and either keeps the runspace
 * idle or disposes it. Each lease carries _poolVersion, so a runspace leased before ResetPool or
 * UpdateSessionState is disposed rather than reused when it comes back.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Management.Automation;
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
        /// <summary>
        /// Counts free lease slots, not runspaces; runspaces are opened only when no idle one is
        /// left, so the pool never holds more than the slot count.
        /// </summary>
        private readonly SemaphoreSlim _available;
        /// <summary>
        /// Replaced by UpdateSessionState; only runspaces opened afterwards are built from the new
        /// state.
        /// </summary>
        private InitialSessionState _initialSessionState;
        private Guid _poolVersion = Guid.NewGuid();

        public UDRunspaceFactory(InitialSessionState initialSessionState, IClient client, ExecutionEnvironment environment)
        {
            _initialSessionState = initialSessionState;
            _environment = environment ?? new ExecutionEnvironment();
            // A persistent environment gets one slot, and otherwise MaxRunspaces is raised to at
            // least 1: 0 or -3 gives 1, and 5 gives 5. With one slot and no recycling, the same
            // runspace is reused, so its variables persist between calls.
            _available = new SemaphoreSlim(_environment.PersistentRunspace ? 1 : Math.Max(1, _environment.MaxRunspaces));
        }

        public UDRunspaceFactory(InitialSessionState initialSessionState, IClient client, HostState hostState, ExecutionEnvironment environment) : this(initialSessionState, client, environment)
        {
        }

        /// <summary>
        /// A session state that carries what the app's script left in its runspace: its modules,
        /// functions and variables, so that endpoints see them.
        /// </summary>
        public static InitialSessionState GenerateInitialSessionState(SessionStateProxy sessionState, IClient client, bool disableStartupLog)
        {
            var initialSessionState = InitialSessionState.CreateDefault();
            // Modules are imported again by path, so new runspaces load the same files.
            var modules = sessionState.InvokeCommand.InvokeScript("Get-Module").Select(m => ((PSModuleInfo)m.BaseObject).Path).ToArray();
            if (modules.Any())
            {
                initialSessionState.ImportPSModule(modules);
            }

            // Functions that belong to a module return with the module's import, so only the
            // others are rebuilt from their definition text.
            var functions = sessionState.InvokeCommand.InvokeScript("Get-ChildItem -Path function: | Where-Object { -not $_.Module }").Select(m => (FunctionInfo)m.BaseObject).ToList();
            foreach (var function in functions)
            {
                initialSessionState.Commands.Add(new SessionStateFunctionEntry(function.Name, function.Definition));
            }

            // Constant and ReadOnly variables are skipped, as are the names in AutomaticVariables.
            // That check is an exact, case-sensitive match, so "psitem" would be copied.
            var variables = sessionState.InvokeCommand.InvokeScript("Get-Variable -Scope Global").Select(m => (PSVariable)m.BaseObject).Where(m => (m.Options & (ScopedItemOptions.Constant | ScopedItemOptions.ReadOnly)) == 0 && !AutomaticVariables.Contains(m.Name)).ToList();
            foreach (var variable in variables)
            {
                initialSessionState.Variables.Add(new SessionStateVariableEntry(variable.Name, variable.Value, variable.Description));
            }

            if (!disableStartupLog)
            {
                client.Log(new AgentLogMessage { Level = AgentLogLevel.Information, Message = $"App runspaces carry {modules.Length} modules, {functions.Count} functions and {variables.Count} variables.", Scope = "System", Feature = "App" });
            }

            return initialSessionState;
        }

        private static readonly string[] AutomaticVariables = { "$", "^", "?", "_", "args", "input", "PSItem", "PSCmdlet", "MyInvocation", "PSBoundParameters", "StackTrace", "Error", "ExecutionContext", "Host", "PWD", "foreach", "switch", "Matches", "LASTEXITCODE" };

        public RunspaceReference GetRunspace()
        {
            // Blocks the calling thread with no timeout until a lease slot is free.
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
                // If opening a runspace fails, the slot is given back, so a failed lease does not
                // shrink the pool.
                _available.Release();
                throw;
            }
        }

        public Task<RunspaceReference> GetRunspaceAsync()
        {
            // Moves the blocking wait onto a thread-pool thread.
            return Task.Run(GetRunspace);
        }

        public void ReturnRunspace(RunspaceReference runspace)
        {
            // There are three cases for disposing: the lease predates a reset (for example, leased
            // under version A after ResetPool set B), recycling is on, or the runspace is no
            // longer Opened.
            if (runspace.PoolVersion != _poolVersion || _environment.RunspaceRecycling || runspace.Runspace.RunspaceStateInfo.State != RunspaceState.Opened)
            {
                runspace.Runspace.Dispose();
            }
            else
            {
                _idle.Add(runspace.Runspace);
            }

            // Each call adds one slot in either branch, so it must be called once per lease; a
            // second call would raise the slot count above the limit.
            _available.Release();
        }

        /// <summary>
        /// Closes the idle runspaces; leased ones are closed when they come back.
        /// </summary>
        public void ResetPool()
        {
            // The version changes before the drain, so a lease returned meanwhile is disposed
            // rather than added back.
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
            // Only idle runspaces are closed now; leased ones are disposed when they come back,
            // because their version no longer matches.
            ResetPool();
        }

        private Runspace CreateRunspace()
        {
            // Opening is synchronous and throws if it fails; GetRunspace then frees the slot.
            var runspace = RunspaceFactory.CreateRunspace(_initialSessionState);
            runspace.Open();
            return runspace;
        }
    }
}
