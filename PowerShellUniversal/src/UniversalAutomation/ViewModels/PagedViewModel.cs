/*
 * Defines the contract for view models that query one page of T from an IDatabase. Skip, Take,
 * OrderBy and OrderDirection describe the request, and Page and Total hold the result.
 * PopulatePage runs the query under an optional predicate, and ToQueryParameters renders the state
 * as string pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using PowerShellUniversal;

namespace UniversalAutomation.ViewModels
{
    public abstract class PagedViewModel<T> : IPagedViewModel
    {
        public abstract IEnumerable<T> Page { get; set; }
        public abstract int Take { get; set; }
        public abstract int Skip { get; set; }
        public abstract Nullable<Int64> Total { get; set; }
        public abstract string OrderBy { get; set; }
        public abstract OrderDirection OrderDirection { get; set; }
        public abstract Dictionary<string, string>? ToQueryParameters();
        public abstract void PopulatePage(IDatabase database, Expression<Func<T, bool>> filter = null);
    }
}
