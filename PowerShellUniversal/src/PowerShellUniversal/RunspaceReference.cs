/*
 * Wraps a runspace lent by an IUDRunspaceFactory. The wrapper records when it was created, a pool
 * version, and how many times it has been given back. SetRunspace attaches the runspace to a
 * PowerShell instance. Dispose hands the wrapper back to the factory instead of closing the
 * runspace.
 */
using System;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace PowerShellUniversal
{
    public class RunspaceReference : IDisposable
    {
        public DateTime Created { get; private set; }
        public int Usages { get; private set; }
        public Guid PoolVersion { get; private set; }

        private IUDRunspaceFactory _factory;
        private readonly string _runspaceName;
        private Runspace _runspace;

        public RunspaceReference(IUDRunspaceFactory factory, Runspace runspace, Guid poolVersion)
        {
            _factory = factory;
            _runspace = runspace;
            _runspaceName = runspace.Name;
            Created = DateTime.Now;
            PoolVersion = poolVersion;
        }

        /// <summary>
        /// Sets the runspace both on the given PowerShell instance and as the current thread's
        /// default runspace, so that script code which relies on Runspace.DefaultRunspace uses the
        /// same runspace.
        /// </summary>
        public void SetRunspace(PowerShell powerShell)
        {
            powerShell.Runspace = _runspace;
            Runspace.DefaultRunspace = _runspace;
        }

        public Runspace Runspace => _runspace;

        public void Dispose()
        {
            if (_factory == null)
            {
                return;
            }

            // Restores the name captured in the constructor, because callers may rename the
            // runspace while it is in use. Usages is incremented before ReturnRunspace, so the
            // factory sees the updated count. With no factory, Dispose does nothing.
            _runspace.Name = _runspaceName;

            Usages++;
            _factory.ReturnRunspace(this);
        }
    }
}
