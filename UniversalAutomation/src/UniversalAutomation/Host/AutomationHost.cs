/*
 * Implements a PowerShell host whose user interface sends every prompt, read and write to an
 * IProtocol instead of a console. AutomationHost builds its UI from the protocol when it is
 * constructed and tracks one pushed runspace; when none is pushed, its Runspace property falls
 * back to Runspace.DefaultRunspace. AutomationHostUserInterface strips ANSI escape sequences from
 * Write and WriteLine output before passing it on. The first time the protocol throws
 * JobCancelledException, the UI sets a flag that is never cleared, so every later prompt or read
 * on that instance throws at once without reaching the protocol. The raw UI class keeps property
 * values in memory and does no terminal work.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Management.Automation;
using System.Management.Automation.Host;
using System.Management.Automation.Runspaces;
using System.Security;
using System.Text.RegularExpressions;
using UniversalHost;

namespace UniversalAutomation.Host
{
    /// <summary>
    /// Nested prompts, application notifications and SetShouldExit have empty bodies, so a script
    /// that exits or asks for a nested prompt gets no reaction from the host.
    /// </summary>
    internal class AutomationHost : PSHost, IHostSupportsInteractiveSession
    {
        #region Private Fields
        
        private readonly AutomationHostUserInterface _ui;
        /// <summary>
        /// Null means no runspace is pushed; PushRunspace sets it and PopRunspace clears it.
        /// </summary>
        private Runspace      _runspace;

        #endregion

        #region Constructor
        
        public AutomationHost(IProtocol protocol)
        {
            this._ui    = new AutomationHostUserInterface(protocol);
            // Generated once, so the id stays the same for the life of this host.
            this.InstanceId = Guid.NewGuid();
        }
        #endregion

        #region PSHost implementation
        
        public override CultureInfo CurrentCulture => CultureInfo.CurrentCulture;

        public override CultureInfo CurrentUICulture => CultureInfo.CurrentUICulture;

        public override Guid InstanceId { get; }

        public override string Name => "Universal Automation Host";

        public override PSHostUserInterface UI => this._ui;

        public override Version Version => new Version(1, 0);

        public bool IsRunspacePushed => _runspace != null;

        public Runspace Runspace => _runspace ?? Runspace.DefaultRunspace;
 
        public override void EnterNestedPrompt()
        {
        }

        public override void ExitNestedPrompt()
        {
        }

        public override void NotifyBeginApplication()
        {
        }

        public override void NotifyEndApplication()
        {
        }

        /// <summary>
        /// Only one level is tracked: after PushRunspace(a), PushRunspace(b) and PopRunspace(), the
        /// field is null again, not a.
        /// </summary>
        public void PopRunspace()
        {
            if (_runspace == null)
                throw new InvalidOperationException("No runspace to pop.");
            _runspace = null;
        }
        
        /// <summary>
        /// Replaces any runspace already pushed without a check; passing null leaves
        /// IsRunspacePushed false.
        /// </summary>
        public void PushRunspace(Runspace runspace)
        {
            _runspace = runspace;
        }

        public override void SetShouldExit(int exitCode)
        {
        }
        #endregion
    }

    internal class AutomationHostUserInterface : PSHostUserInterface
    {
        #region Private Fields

        /// <summary>
        /// Matches ESC followed either by one character from '@' to '_' or by a CSI sequence ('[',
        /// parameter bytes, intermediate bytes, final byte); for example "\x1B[31mRed\x1B[0m"
        /// becomes "Red".
        /// </summary>
        internal static readonly Regex AnsiRegex = new Regex(@"\x1B(?:[@-Z\\-_]|\[[0-?]*[ -/]*[@-~])", RegexOptions.Compiled);
        private readonly IProtocol _protocol;
        /// <summary>
        /// Set on the first cancellation from the protocol and never reset, so a cancelled job
        /// cannot prompt or read again.
        /// </summary>
        private bool           _cancelled = false;

        #endregion

        #region Constructor

        public AutomationHostUserInterface(IProtocol protocol)
        {
            this._protocol = protocol;
        }
        #endregion

        #region PSHostUserInterface implementation

        /// <summary>
        /// Callers asking for the raw UI get null rather than an AutomationHostRawUserInterface.
        /// </summary>
        public override PSHostRawUserInterface RawUI { get {return null;} }

        public override Dictionary<string, PSObject> Prompt(string caption, string message, Collection<FieldDescription> descriptions)
        {
            if (this._cancelled)
                throw new JobCancelledException();

            try
            {
                return this._protocol.Prompt(caption, message, descriptions);
            }
            catch (JobCancelledException)
            {
                // Set the flag before rethrowing, so the next call fails at the check above
                // instead of calling the protocol again.
                this._cancelled = true;
                throw;
            }
        }

        /// <summary>
        /// Choice and credential prompts are not forwarded: this returns -1 and the credential
        /// overloads return null.
        /// </summary>
        public override int PromptForChoice(string caption, string message, Collection<ChoiceDescription> choices, int defaultChoice)
        {
            return -1;
        }

        public override PSCredential PromptForCredential(string caption, string message, string userName, string targetName, PSCredentialTypes allowedCredentialTypes, PSCredentialUIOptions options)
        {
            return null;
        }

        public override PSCredential PromptForCredential(string caption, string message, string userName, string targetName)
        {
            return null;
        }

        public override string ReadLine()
        {
            if (this._cancelled)
                throw new JobCancelledException();

            try
            {
                return this._protocol.ReadLine();
            }
            catch (JobCancelledException)
            {
                this._cancelled = true;
                throw;
            }
        }

        public override SecureString ReadLineAsSecureString()
        {
            if (this._cancelled)
                throw new JobCancelledException();

            try
            {
                return this._protocol.ReadLineAsSecureString();
            }
            catch (JobCancelledException)
            {
                this._cancelled = true;
                throw;
            }
        }

        public override void Write(ConsoleColor foregroundColor, ConsoleColor backgroundColor, string value)
        {
            // Colour arguments are forwarded, but escape sequences embedded in the text are
            // removed first.
            value = AnsiRegex.Replace(value, string.Empty);
            this._protocol.Write(foregroundColor, backgroundColor, value);
        }

        public override void Write(string value)
        {
            value = AnsiRegex.Replace(value, string.Empty);
            this._protocol.Write(value);
        }

        /// <summary>
        /// Debug, error, progress, verbose and warning output is forwarded unchanged, without ANSI
        /// stripping.
        /// </summary>
        public override void WriteDebugLine(string message)
        {
            this._protocol.WriteDebugLine(message);
        }
        
        public override void WriteErrorLine(string value)
        {
            this._protocol.WriteErrorLine(value);
        }

        public override void WriteLine(string value)
        {
            value = AnsiRegex.Replace(value, string.Empty);
            this._protocol.WriteLine(value);
        }

        public override void WriteProgress(long sourceId, ProgressRecord record)
        {
            this._protocol.WriteProgress(sourceId, record);
        }

        public override void WriteVerboseLine(string message)
        {
            this._protocol.WriteVerboseLine(message);
        }

        public override void WriteWarningLine(string message)
        {
            this._protocol.WriteWarningLine(message);
        }
        #endregion
    }

    /// <summary>
    /// Settable properties are plain in-memory values; KeyAvailable is always false, ReadKey
    /// returns an empty KeyInfo, GetBufferContents returns null, and the buffer operations do
    /// nothing.
    /// </summary>
    internal class AutomationHostRawUserInterface : PSHostRawUserInterface
    {
        public override ConsoleColor BackgroundColor { get; set;}
        public override Size BufferSize { get; set;}
        public override Coordinates CursorPosition { get; set;}
        public override int CursorSize { get; set;}
        public override ConsoleColor ForegroundColor { get; set;}
        public override bool KeyAvailable { get {return false;} }
        public override Size MaxPhysicalWindowSize { get {return new Size();} }
        public override Size MaxWindowSize { get {return new Size();} }
        public override Coordinates WindowPosition { get; set;}
        public override Size WindowSize { get; set; }
        public override string WindowTitle { get; set;}
        public override void FlushInputBuffer() { }
        public override BufferCell[,] GetBufferContents(Rectangle rectangle) { return null; }
        public override KeyInfo ReadKey(ReadKeyOptions options) { return new KeyInfo(); }
        public override void ScrollBufferContents(Rectangle source, Coordinates destination, Rectangle clip, BufferCell fill) { }
        public override void SetBufferContents(Coordinates origin, BufferCell[,] contents) { }
        public override void SetBufferContents(Rectangle rectangle, BufferCell fill) { }
    }
  
}
