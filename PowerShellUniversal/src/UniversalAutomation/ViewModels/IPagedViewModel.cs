/*
 * Paged view model that renders itself as string query parameters.
 */
using System.Collections.Generic;

namespace UniversalAutomation.ViewModels
{
    public interface IPagedViewModel
    {
        Dictionary<string, string> ToQueryParameters();
    }
}
