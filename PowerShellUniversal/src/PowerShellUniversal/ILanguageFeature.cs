/*
 * A language feature that names its language and lists its supported process types. It reports a
 * version per environment and builds command-line arguments from the environment, process type,
 * two ports and the parent process id.
 */
using System.Collections.Generic;
using UniversalAutomation;

namespace PowerShellUniversal
{
    public interface ILanguageFeature : IFeature
    {
        string Language { get; }

        string GetVersion(ExecutionEnvironment environment);

        string GetCommandLineArgs(ExecutionEnvironment environment, ProcessType processType, int port, int clientPort, int parentProcessId);

        IEnumerable<ProcessType> SupportedProcessTypes { get; }
    }
}
