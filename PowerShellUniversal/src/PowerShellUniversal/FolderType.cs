/*
 * Kinds of content a folder holds, from Unknown (0) to Module (4).
 */
namespace PowerShellUniversal
{
    public enum FolderType
    {
        Unknown,
        Script,
        Dashboard,
        Page,
        Module
    }
}
