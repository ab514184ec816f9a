/*
 * Severity of a notification, from Information (0) up to Error (2).
 */
namespace PowerShellUniversal
{
    public enum NotificationLevel
    {
        Information,
        Warning,
        Error
    }
}
