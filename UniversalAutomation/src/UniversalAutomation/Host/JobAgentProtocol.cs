/*
 * Implements IProtocol over the gRPC IJobAgent client: each write becomes one call carrying the
 * text, its output type and whether a line break ends it, and each read or prompt becomes a
 * RequestFeedback call, marked secure for passwords. When the server answers with a cancel, the
 * read throws JobCancelledException, which EntryPoint treats as a cancelled job.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Host;
using System.Security;
using PowerShellUniversal;
using UniversalHost;

namespace UniversalAutomation.Host
{
    /// <summary>
    /// Sends a job's host output to the server as it is written, and asks the server for the
    /// input the script reads.
    /// </summary>
    internal class JobAgentProtocol : IProtocol
    {
        private readonly IJobAgent _agent;

        public JobAgentProtocol(IJobAgent agent)
        {
            _agent = agent;
        }

        /// <summary>
        /// Asks once per field, using its label or its name when the label is empty, and keys each
        /// answer by the field's Name; a SecureString field is requested as secure and its answer
        /// is wrapped as a SecureString.
        /// </summary>
        public Dictionary<string, PSObject> Prompt(string caption, string message, Collection<FieldDescription> descriptions)
        {
            var answers = new Dictionary<string, PSObject>();
            foreach (var description in descriptions)
            {
                var secure = description.ParameterTypeFullName == typeof(SecureString).FullName;
                var answer = RequestFeedback(string.IsNullOrEmpty(description.Label) ? description.Name : description.Label, secure);
                answers[description.Name] = new PSObject(secure ? answer.ToSecureString() : answer);
            }

            return answers;
        }

        /// <summary>
        /// A plain read sends no prompt text.
        /// </summary>
        public string ReadLine() => RequestFeedback(null, false);

        public SecureString ReadLineAsSecureString() => RequestFeedback(null, true).ToSecureString();

        /// <summary>
        /// Colors are dropped; only the text reaches the server.
        /// </summary>
        public void Write(ConsoleColor foregroundColor, ConsoleColor backgroundColor, string value) => Write(value);

        /// <summary>
        /// Write and WriteLine differ only in the NewLine flag the server receives.
        /// </summary>
        public void Write(string value) => Send(value, JobOutputType.Information, false);

        public void WriteDebugLine(string message) => Send(message, JobOutputType.Debug, true);

        public void WriteErrorLine(string value)
        {
            // Error lines go to the server's error channel, not as host text, and carry no stack
            // trace.
            _agent.WriteError(new JobError { Message = value }).ToResult();
        }

        public void WriteLine(string value) => Send(value, JobOutputType.Information, true);

        public void WriteProgress(long sourceId, ProgressRecord record)
        {
            // Only these fields of the progress record are forwarded.
            _agent.ReportProgress(new JobProgress
            {
                Activity = record.Activity,
                CurrentOperation = record.CurrentOperation,
                PercentComplete = record.PercentComplete,
                SecondsRemaining = record.SecondsRemaining,
                StatusDescription = record.StatusDescription
            }).ToResult();
        }

        public void WriteVerboseLine(string message) => Send(message, JobOutputType.Verbose, true);

        public void WriteWarningLine(string message) => Send(message, JobOutputType.Warning, true);

        private void Send(string message, JobOutputType type, bool newLine)
        {
            _agent.Write(new JobWriteHost { Message = message, Type = type, NewLine = newLine }).ToResult();
        }

        private string RequestFeedback(string message, bool secure)
        {
            var response = _agent.RequestFeedback(new JobFeedbackRequest { Message = message, Secure = secure }).ToResult();
            if (response.Cancel)
            {
                // Throwing stops the script at the read; EntryPoint finds this exception in the
                // error stream or as the thrown exception and marks the job cancelled.
                throw new JobCancelledException();
            }

            return response.Response;
        }
    }
}
