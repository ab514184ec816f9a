/*
 * A page of module search results with the search term, page number and page and item totals.
 */
using System.Collections.Generic;

namespace PowerShellUniversal
{
    public class ModuleSearchViewModel
    {
        public IEnumerable<ModuleInfo> Modules { get; set; }
        public string SearchTerm { get; set; }
        public int CurrentPage { get; set; }
        public int TotalPages { get; set; }
        public int TotalItems { get; set; }
    }
}
