/*
 * ProcessType names child process kinds. IJobProcessManager starts security and API proxies on a
 * port, and jobs, dashboards, terminals, debuggers and module discovery in an execution
 * environment; it then lists processes, inspects their runspaces and assemblies by process id, and
 * recycles environments or removes processes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management.Automation.Language;
using System.Threading.Tasks;
using PowerShellUniversal;

namespace UniversalAutomation
{
    public enum ProcessType
    {
        Api, 
        Dashboard, 
        Job, 
        Terminal,
        Security,
        ModuleDiscovery,
        Server,
        Debugger
    }

    public interface IJobProcessManager
    {
        ChildProcess StartSecurityProxy(int port, ExecutionEnvironment environment);
        ChildProcess StartApiProxy(int port, ExecutionEnvironment environment);
        /// <summary>
        /// output defaults to null, so callers may omit it; StartMinimalJob requires it explicitly
        /// along with environment variables.
        /// </summary>
        ChildProcess Start(Job job, ExecutionEnvironment environment, Variable credential, bool debug, bool continueJobOnServerStop, Action<JobWriteHost> output = null);
        ChildProcess StartMinimalJob(Job job, ExecutionEnvironment environment, Variable credential, bool debug, bool continueJobOnServerStop, Action<JobWriteHost> output, Dictionary<string, string> environmentVariables);
        ChildProcess StartDashboard(int port, ExecutionEnvironment environment, Variable credential);
        ChildProcess StartTerminal(ExecutionEnvironment environment, Variable credential, long instanceId);
        /// <summary>
        /// Returns a plain Process, unlike the ChildProcess from the other start methods.
        /// </summary>
        Process StartModuleDiscovery(ExecutionEnvironment environment);
        ChildProcess StartDebugger(ExecutionEnvironment environment, int sessionId);
        IEnumerable<ChildProcess> GetChildProcesses();
        Task<IEnumerable<ChildRunspace>> GetChildRunspaces(int processId);
        Task<IEnumerable<ChildProcessAssembly>> GetChildAssemblies(int processId);
        void RecycleEnvironment(ExecutionEnvironment environment);
        void RemoveChildProcess(ChildProcess childProcess);
    }
}
