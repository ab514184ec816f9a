/*
 * Wraps a live System.Diagnostics.Process for the shared ChildProcess record. The constructor
 * copies the id and name, and where possible the arguments and user, into the serializable
 * properties, then picks a description from the process type. Refresh later updates the memory
 * figures. Kill ends the process and passes this instance to the manager's RemoveChildProcess.
 * Dispose releases the process and the handle captured at construction.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32.SafeHandles;
using UniversalAutomation;

namespace PowerShellUniversal
{
  public partial class ChildProcess : IDisposable
  {
    private bool disposedValue;
    private Process _process;
    private SafeProcessHandle _safeProcessHandle;
    private readonly IJobProcessManager _jobProcessManager;

    public ChildProcess(Process process, ProcessType processType, ExecutionEnvironment environment, IJobProcessManager jobProcessManager, bool selfStarted)
    {
      _process = process;
      _safeProcessHandle = _process.SafeHandle;
      ProcessId = process.Id;
      ProcessName = process.ProcessName;
      _jobProcessManager = jobProcessManager;

      try
      {

        // Only processes started by this code have StartInfo read. Any exception in this block
        // drops to the catch.
        if (selfStarted)
        {
          ProcessArgs = process.StartInfo.Arguments;
          ProcessUser = process.StartInfo.UserName;
        }

      }
      catch
      {
        // When the failing process is the current one, the user and arguments come from this
        // process's environment instead. Otherwise ProcessArgs and ProcessUser may stay null.
        if (process.Id == Process.GetCurrentProcess().Id)
        {
          ProcessUser = System.Environment.UserName;
          ProcessArgs = string.Join(" ", System.Environment.GetCommandLineArgs());
        }

      }

      Type = processType;

      // A process type with no case here leaves Description null.
      switch (processType)
      {
        case ProcessType.Dashboard:
          Description = "Dashboard";
          break;
        case ProcessType.Api:
          Description = "API";
          break;
        case ProcessType.Terminal:
          Description = "Terminal";
          break;
        case ProcessType.Job:
          Description = "Job";
          break;
        case ProcessType.ModuleDiscovery:
          Description = "Module Discovery";
          break;
        case ProcessType.Security:
          Description = "Security";
          break;
        case ProcessType.Server:
          Description = "PowerShell Universal Server";
          break;

      }

      Environment = environment;
    }

    /// <summary>
    /// Kills and disposes the process, then clears the field before unregistering. After this,
    /// HasExited, ExitCode and WaitForExit have no process to read, and Process returns null.
    /// </summary>
    public void Kill()
    {
      _process?.Kill();
      _process?.Dispose();
      _process = null;
      _jobProcessManager.RemoveChildProcess(this);
    }

    public void Refresh()
    {
      _process?.Refresh();

      try
      {
        // The comparison is false when _process is null, so a killed or disposed wrapper skips the
        // update. Any exception here is swallowed, leaving the previous Memory and VirtualMemory
        // in place.
        if (_process?.HasExited == false)
        {
          Memory = _process == null ? 0L : _process.PrivateMemorySize64;
          VirtualMemory = _process == null ? 0L : _process.VirtualMemorySize64;
        }
      }
      catch
      {

      }
    }

    public bool HasExited { get => _process.HasExited; }

    public int ExitCode { get => _process.ExitCode; }

    public bool WaitForExit(int ms)
    {
       return _process.WaitForExit(ms);
    }

    public Process Process { get => _process; }

    protected virtual void Dispose(bool disposing)
    {
      // disposedValue makes a second Dispose call a no-op.
      if (!disposedValue)
      {
        if (disposing)
        {
          _process?.Dispose();
          _safeProcessHandle?.Dispose();
          _process = null;
        }

        disposedValue = true;
      }
    }

    public void Dispose()
    {
      // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
      Dispose(disposing: true);
      GC.SuppressFinalize(this);
    }
  }
}
