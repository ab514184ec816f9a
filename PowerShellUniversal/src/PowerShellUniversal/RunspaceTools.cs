/*
 * Lists the process's runspaces. It runs Get-Runspace in a new PowerShell instance and maps each
 * result to a ChildRunspace holding its Id, availability text and state name.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Management.Automation;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Collections.Concurrent;

namespace PowerShellUniversal
{
    public static class RunspaceTools
    {
        public static List<ChildRunspace> GetRunspaces()
        {
            var results = new List<ChildRunspace>();

            using (var powerShell = PowerShell.Create())
            {
                powerShell.AddCommand("Get-Runspace");

                foreach (var runspace in powerShell.Invoke<System.Management.Automation.Runspaces.Runspace>())
                {
                    results.Add(new ChildRunspace
                    {
                        Id = runspace.Id,
                        Availability = runspace.Debugger?.InBreakpoint == true ? "In Breakpoint" : runspace.RunspaceAvailability.ToString(),
                        State = runspace.RunspaceStateInfo.State.ToString()
                    });
                }
            }

            return results;
        }

    }
}
