namespace PowerShellUniversal
{
    /// <summary>
    /// One module listed in the marketplace.
    /// </summary>
    public class MarketplaceModule
    {
    }
}
