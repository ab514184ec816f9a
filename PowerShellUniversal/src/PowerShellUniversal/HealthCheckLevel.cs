/*
 * Health check severities, ordered Ok (0), Warning (1), Error (2).
 */
namespace PowerShellUniversal
{
    public enum HealthCheckLevel
    {
        Ok,
        Warning,
        Error
    }
}
