/*
 * Stream kinds of job output; Information is 0 and the default.
 */
namespace PowerShellUniversal
{
    public enum JobOutputType
    {
        Information,
        Verbose,
        Debug,
        Warning,
        Error,
        Progress
    }
}
