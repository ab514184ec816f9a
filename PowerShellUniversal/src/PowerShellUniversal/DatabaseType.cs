/*
 * Database engines that can be selected: LiteDB (0) or LiteDBv5 (1).
 */
namespace PowerShellUniversal
{
    public enum DatabaseType
    {
        LiteDB,
        LiteDBv5
    }
}
