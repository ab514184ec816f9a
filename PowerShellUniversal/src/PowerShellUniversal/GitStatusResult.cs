/*
 * Outcomes of a Git operation, from Running (0) to Conflict (5).
 */
namespace PowerShellUniversal
{
    public enum GitStatusResult
    {
        Running,
        Success,
        Failed,
        Skipped,
        EditInProgress,
        Conflict
    }
}
