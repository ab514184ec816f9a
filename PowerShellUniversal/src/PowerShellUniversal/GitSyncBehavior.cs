/*
 * Directions a Git sync can run in: TwoWay (0), OneWay (1) or PushOnly (2).
 */
namespace PowerShellUniversal
{
    public enum GitSyncBehavior
    {
        TwoWay,
        OneWay,
        PushOnly
    }
}
