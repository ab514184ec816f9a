/*
 * Stops a running server. The server is either an external Process or an in-process PowerShell
 * instance, set by one of the two constructors. Stop with force kills the process. Otherwise it
 * asks the process to exit by attaching to its console and raising Ctrl+C, then waits for it to
 * end. For a PowerShell instance it stops and disposes it.
 */
using System;
using System.Diagnostics;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.ComponentModel;
using System.Runtime.InteropServices;


namespace PowerShellUniversal
{
    public class UAServer
    {
        public static UAServer Instance { get; set; }
        
        [DllImport("kernel32.dll")]
        static extern bool GenerateConsoleCtrlEvent(uint dwCtrlEvent, uint dwProcessGroupId);
        const int CTRL_C_EVENT = 0;

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool AttachConsole(uint dwProcessId);
        
        [DllImport("kernel32.dll", ExactSpelling = true, SetLastError = true)]
        static extern bool FreeConsole();
        
        [DllImport("kernel32.dll", ExactSpelling = true, SetLastError = true)]
        static extern int GetLastError();
        
        [DllImport("kernel32.dll")]
        static extern bool SetConsoleCtrlHandler(ConsoleCtrlDelegate HandlerRoutine, bool Add);

        public UAServer(PowerShell ps)
        {
            _ps = ps;
        }

        public UAServer(Process process)
        {
            _process = process;
        }

        delegate bool ConsoleCtrlDelegate(uint CtrlType);

        PowerShell _ps;
        Process _process;

        public void Stop(bool force)
        {
            if (_process != null)
            {
                if (force)
                {
                    _process.Kill();
                    return;
                }
                else
                {
                    // A process can have only one console, so this process leaves its own before
                    // attaching to the server's.
                    FreeConsole();
                    if (!AttachConsole((uint) _process.Id))
                    {
                        throw new Win32Exception(GetLastError());
                    }
                    // Passing a null handler with true makes this process ignore Ctrl+C, since the
                    // event sent to process group 0 reaches every process on the attached console,
                    // including this one.
                    SetConsoleCtrlHandler(null, true);
                    try
                    {
                        if (!GenerateConsoleCtrlEvent(CTRL_C_EVENT, 0))
                        {
                            Console.WriteLine("Failed to send event");
                            throw new Win32Exception(GetLastError());
                        }

                        // Blocks until the server process exits, with no timeout, and then
                        // disposes the Process object.
                        _process.WaitForExit();
                        _process.Dispose();
                    }
                    finally
                    {
                        // Detaches from the server's console and restores Ctrl+C handling even
                        // when sending the event fails.
                        FreeConsole();
                        SetConsoleCtrlHandler(null, false);
                    }
                }
            }
            
            // Only the PowerShell constructor sets _ps, so a process-based server skips this step.
            // Clearing the field makes a second Stop call do nothing here.
            if (_ps != null)
            {
                _ps.Stop();
                _ps.Dispose();
                _ps = null;
            }
        }
        
        
    }
}
