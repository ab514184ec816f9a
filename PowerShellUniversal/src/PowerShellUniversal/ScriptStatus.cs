/*
 * Script states Draft, Pending_Review, Published and Disabled; Draft is the default.
 */
namespace PowerShellUniversal
{
    public enum ScriptStatus
    {
        Draft,
        Pending_Review,
        Published,
        Disabled
    }

}
