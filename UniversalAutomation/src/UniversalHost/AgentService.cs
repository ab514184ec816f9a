/*
 * Static launcher that starts one of several Universal subsystems in this process. Each Start
 * method delegates to its entry point with the given ports and parent process id. The static
 * constructor runs once before the first Start call and rewrites the process PSModulePath so
 * bundled modules are searched first.
 */
using System;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Management.Automation.Runspaces;
using System.Management.Automation;
using UniversalAutomation.Host;

namespace UniversalHost
{
    public static class AgentService
    {
        static AgentService()
        {
            var location = new FileInfo(typeof(AgentService).Assembly.Location).DirectoryName;
            string psModulePath = System.Environment.GetEnvironmentVariable("PSModulePath") ?? "";

            // Prefer modules relative to the assembly
            string modulePathParent = Path.Combine(location, "Modules");
            // Falls back to a Modules folder beside the assembly's directory; that fallback is not
            // checked for existence.
            if (!Directory.Exists(modulePathParent))
            {
                modulePathParent = Path.Combine(Directory.GetParent(location).FullName, "Modules");
            }

            var paths = psModulePath.Split(Path.PathSeparator).ToList();
            paths.Insert(0, modulePathParent);
            // Example: PSModulePath "A;B" on Windows with C:\psu\Modules present gives
            // "C:\psu\Modules;A;B;" with a trailing separator. An empty variable gives
            // "C:\psu\Modules;;".
            psModulePath = $"{string.Join(Path.PathSeparator.ToString(), paths)}{Path.PathSeparator}";

            var currentProcess = Process.GetCurrentProcess();
            // Only under a host process named powershell are the Windows PowerShell user,
            // program-files and system module folders put ahead of everything else, joined with
            // literal semicolons.
            if (currentProcess.ProcessName.Equals("powershell", StringComparison.OrdinalIgnoreCase))
            {
                psModulePath = (System.Environment.ExpandEnvironmentVariables(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + @"\WindowsPowerShell\Modules;%ProgramFiles%\WindowsPowerShell\Modules;%SystemRoot%\system32\WindowsPowerShell\v1.0\Modules;") + psModulePath);
            }
            
            // Process scope only: the change affects this process and child processes started
            // after it, not the machine or user settings.
            System.Environment.SetEnvironmentVariable("PSModulePath", psModulePath, EnvironmentVariableTarget.Process);
        }

        public static void StartDashboard(int port, int parentProcessId, int universalPort) 
        {
            UniversalDashboard.Startup.Start(port, parentProcessId, universalPort);
        }

        public static void StartJob(int port, int parentProcessId, bool debug, int universalPort)
        {
            try
            {
                var startup = new EntryPoint();
                startup.Start(parentProcessId, port, debug, universalPort);
            }
            catch(Exception ex)
            {
                // Logs the failure through Serilog, then rethrows so the caller still sees the
                // original exception.
                Serilog.Log.Error(ex, "Exception thrown from job entry point.");
                throw;
            }
        }

        public static void StartSecurity(int port, int parentProcessId, int universalPort) 
        {
            Security.Startup.Start(port, parentProcessId, universalPort);
        }

        public static void StartApi(int port, int parentProcessId, int universalPort)
        {
            var startup = new ApiEntryPoint();
            startup.Start(port, parentProcessId, universalPort);
        }

        public static void StartModuleDiscovery(string environment, int universalPort)
        {
            var startup = new ModuleEntryPoint();
            startup.Start(environment, universalPort);
        }

        public static void StartTerminal(int instanceId, int parentProcessId, int universalPort)
        {
            PowerShellUniversal.Host.TerminalEntryPoint.Start(instanceId, parentProcessId, universalPort);
        }
    }
}
