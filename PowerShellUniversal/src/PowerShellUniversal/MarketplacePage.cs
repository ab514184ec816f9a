/*
 * One page of marketplace modules with its page number, page and item totals, type and OrderBy
 * value.
 */
namespace PowerShellUniversal
{
    public class MarketplacePage
    {
        public MarketplaceModule[] Modules { get; set; }
        public int CurrentPage { get; set; }
        public int TotalPages { get; set; }
        public string Type { get; set; }
        public string OrderBy { get; set; }
        public int TotalItems { get; set; }
    }
}
