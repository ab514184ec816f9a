/*
 * Kinds of events for job, server and dashboard lifecycle, logins, API failures, Git sync and
 * licensing, numbered by position from JobCanceled (0) to JobTimedOut (19).
 */
namespace PowerShellUniversal
{
    public enum EventType
    {
        JobCanceled,
        JobFailed,
        JobCompleted,
        JobStarted,
        JobFeedbackRequested,
        ServerStarted,
        ServerStopped,
        DashboardStarted,
        DashboardStopped,
        UserLogin,
        RevokedAppTokenUsage,
        ProtectEvent,
        ApiAuthenticationFailed,
        ApiError,
        NewUserLogin,
        GitSync,
        LicenseExpiring,
        LicenseExpired,
        DashboardSessionExpired,
        JobTimedOut
    }
}
