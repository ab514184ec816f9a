using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Host;
using System.Security;

namespace UniversalAutomation.Host
{
    /// <summary>
    /// Where a job's host sends what the script writes and asks for what it reads. A read the
    /// user cancels throws UniversalHost.JobCancelledException.
    /// </summary>
    internal interface IProtocol
    {
        Dictionary<string, PSObject> Prompt(string caption, string message, Collection<FieldDescription> descriptions);

        string ReadLine();

        SecureString ReadLineAsSecureString();

        void Write(ConsoleColor foregroundColor, ConsoleColor backgroundColor, string value);

        void Write(string value);

        void WriteDebugLine(string message);

        void WriteErrorLine(string value);

        void WriteLine(string value);

        void WriteProgress(long sourceId, ProgressRecord record);

        void WriteVerboseLine(string message);

        void WriteWarningLine(string message);
    }
}
