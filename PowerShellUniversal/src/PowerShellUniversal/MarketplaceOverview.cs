/*
 * Two lists of marketplace modules: the most downloaded and the new packages.
 */
namespace PowerShellUniversal
{
    public class MarketplaceOverview
    {
        public MarketplaceModule[] MostDownloadedPackages { get; set; }
        public MarketplaceModule[] NewPackages { get; set; }
    }
}
