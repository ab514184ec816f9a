/*
 * Job states numbered from Queued = 0 upward; inserting or reordering members changes their
 * integer values.
 */
namespace PowerShellUniversal
{
    public enum JobStatus
    {
        Queued,
        Running,
        Completed,
        Failed,
        WaitingOnFeedback,
        Canceled,
        Canceling,
        Historical,
        Active,
        TimedOut,
        Warning,
        Error
    }
}
