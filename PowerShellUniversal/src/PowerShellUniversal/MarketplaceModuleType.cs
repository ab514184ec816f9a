/*
 * Kinds of marketplace module: dashboard, control, GitHub repository or tool.
 */
namespace PowerShellUniversal
{
    public enum MarketplaceModuleType
    {
        Dashboard,
        Control,
        GitHubRepo,
        Tool
    }
}
