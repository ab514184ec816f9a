/*
 * Severity levels for agent log messages, ordered from Error (0) to Trace (5).
 */
namespace PowerShellUniversal
{
    public enum AgentLogLevel
    {
        Error,
        Warning,
        Information,
        Debug,
        Verbose,
        Trace
    }
}
