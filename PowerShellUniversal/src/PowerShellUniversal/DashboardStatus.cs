/*
 * Lifecycle states of a dashboard, from Stopped (0) to Deploying (5).
 */
namespace PowerShellUniversal
{
    public enum DashboardStatus
    {
        Stopped,
        Started,
        StartFailed,
        Starting,
        Debugging,
        Deploying
    }
}
