/*
 * Runs terminal commands as PowerShell scripts in one long-lived runspace and returns their output
 * as text. This object is also the PSHost that the runspace is created with. The runspace is built
 * on the first command from the environment config given to the constructor, so later commands
 * share its variables, functions and modules. Errors raised by a command are folded into the
 * returned text with an "[ERROR] " prefix instead of being thrown. A runspace given to
 * PushRunspace only changes what the Runspace property reports; commands always run in the
 * runspace built here.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Host;
using System.Management.Automation.Runspaces;
using System.Text;
using System.Threading.Tasks;
using UniversalAutomation.Host;

namespace PowerShellUniversal.Host.Terminal
{

    public class TerminalService  : PSHost, IHostSupportsInteractiveSession, ITerminalService, IDisposable
    {
        private Runspace _runspace;
        /// <summary>
        /// Set only by PushRunspace and cleared by PopRunspace; while it is non-null it takes
        /// precedence in the Runspace property.
        /// </summary>
        private Runspace _pushedRunspace;
        private readonly EnvironmentConfig _environment;
        private bool disposedValue;

        private readonly IClient _universalClient;

        public bool IsRunspacePushed
        {
            get { return _pushedRunspace != null; }
        }

        public Runspace Runspace
        {
            get { return _pushedRunspace ?? _runspace; }
        }

        public override CultureInfo CurrentCulture
        {
            get { return CultureInfo.CurrentCulture; }
        }

        public override CultureInfo CurrentUICulture
        {
            get { return CultureInfo.CurrentUICulture; }
        }

        public override Guid InstanceId { get; } = Guid.NewGuid();

        public override string Name
        {
            get { return "PSU Terminal"; }
        }

        public override PSHostUserInterface UI
        {
            get { return null; }
        }
        
        public override Version Version
        {
            get { return new Version(1, 0); }
        }

        public TerminalService(EnvironmentConfig environment, IClient universalClient)
        {
            _environment = environment;
            _universalClient = universalClient;
        }

        public async Task<string> ExecuteCommandAsync(string command)
        {
            // Exit requests get an empty string and nothing runs, so the shared runspace stays
            // open; the "exit(" test is a lowercased substring match, so "Exit(0)" or any text
            // containing "exit(" is caught.
            if (command.ToLower().Contains("exit(") || command.EqualsIgnoreCase("exit"))
            {
                return string.Empty;
            }
            
            await Task.CompletedTask;

            try
            {
                // Creates and opens the runspace once, with this object as host; every later call
                // reuses it until Dispose.
                if (_runspace == null)
                {
                    var sessionState = EnvironmentConfigService.CreateSessionState(_environment);

                    _runspace = RunspaceFactory.CreateRunspace(this, sessionState);
                    _runspace.Open();
                }

                var output = new StringBuilder();
                using (var ps = PowerShell.Create())
                {

                    ps.Runspace = _runspace;
                    ps.AddScript(command);
                    // Out-String is appended after the script, so the whole result is rendered as
                    // text and its first string is appended below.
                    ps.AddCommand("Out-String");

                    ps.Streams.Progress.DataAdded += (object sender, DataAddedEventArgs args) => { var record = ((PSDataCollection<ProgressRecord>)sender)[args.Index]; };
                    // Each error record is appended as it is written, so error lines come before
                    // the formatted output in the returned text.
                    ps.Streams.Error.DataAdded += (object sender, DataAddedEventArgs args) =>
                    {
                        var error = ((PSDataCollection<ErrorRecord>)sender)[args.Index];
                        output.AppendLine("[ERROR] " + error.ToString());
                    };
                    
                    var result = ps.Invoke<string>();

                    output.Append(result.First());

                    // Line endings are normalised to CRLF; where the platform newline is "\n",
                    // "a\nb" becomes "a\r\nb", and on Windows the text is unchanged.
                    return output.ToString().Replace(Environment.NewLine, "\r\n");
                }
            }
            catch (Exception ex)
            {
                // Any failure, including creating or opening the runspace, comes back as a single
                // "[ERROR] " line instead of propagating.
                return "[ERROR] " + ex.Message;
            }
        }

        public string[] RequestCompletion(string script, int offset)

        {
            // Completion runs against the shared runspace, so it sees what earlier commands
            // defined.
            using (var ps = PowerShell.Create())
            {
                ps.Runspace = _runspace;
                CommandCompletion.CompleteInput(script, offset, new System.Collections.Hashtable(), ps);
            }

            return null;
        }

        protected virtual void Dispose(bool disposing)
        {

            if (disposedValue)
            {
                return;
            }

            if (disposing)
            {
                _runspace?.Dispose();
            }

            disposedValue = true;
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        public void PopRunspace()
        {
            _pushedRunspace = null;
        }

        public void PushRunspace(Runspace runspace)
        {
            // Replaces any previously pushed runspace rather than stacking, so one PopRunspace
            // returns to the base runspace.
            _pushedRunspace = runspace;
        }

        public override void EnterNestedPrompt()
        {
            return;
        }

        public override void ExitNestedPrompt()
        {
            return;
        }

        public override void NotifyBeginApplication()
        {
            return;
        }

        public override void NotifyEndApplication()
        {
            return;
        }

        /// <summary>
        /// Exit commands typed at the terminal are intercepted in ExecuteCommandAsync before they
        /// reach the runspace.
        /// </summary>
        public override void SetShouldExit(int exitCode)
        {
            throw new NotSupportedException();
        }
    }
}
