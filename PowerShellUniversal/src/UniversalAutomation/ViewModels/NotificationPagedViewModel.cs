/*
 * Pages notifications, each loaded with its related Identity and optionally narrowed by the
 * caller's filter. PopulatePage opens one query, counts the matches into Total and disposes it. It
 * then opens a fresh query to fetch the Skip/Take page, sorted by Id or CreatedTime as OrderBy
 * names. Both queries come from NewQuery, so the count and the page share the same Include and
 * filter.
 */
using PowerShellUniversal;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace UniversalAutomation.ViewModels
{
    public class NotificationPagedViewModel : PagedViewModel<Notification>
    {
        public override IEnumerable<Notification> Page { get; set; }
        public override int Take { get; set; }
        public override int Skip { get; set; }
        public override long? Total { get; set; }
        public override string OrderBy { get; set; }
        public override OrderDirection OrderDirection { get; set; }

        public override void PopulatePage(IDatabase database, Expression<Func<Notification, bool>> filter = null)
        {
            using (var query = NewQuery(database, filter))
            {
                Total = query.Count();
            }

            using (var query = NewQuery(database, filter))
            {

                // OrderBy must be non-null here because Equals is called on it. It is compared
                // case-insensitively, and a value that matches neither Id nor CreatedTime leaves
                // Page unchanged.
                if (OrderBy.Equals(nameof(Notification.Id), StringComparison.OrdinalIgnoreCase))
                {
                    Page = query.Page(m => m.Id, OrderDirection, Skip, Take);
                }
                if (OrderBy.Equals(nameof(Notification.CreatedTime), StringComparison.OrdinalIgnoreCase))
                {
                    Page = query.Page(m => m.CreatedTime, OrderDirection, Skip, Take);
                }
            }
        }

        private static IDisposableQueryable<Notification> NewQuery(IDatabase database, Expression<Func<Notification, bool>> filter)
        {
            var queryable = database.Notifications.NewQuery();

            // Include loads the related Identity along with each returned notification.
            queryable = queryable.Include(m => m.Identity);

            if (filter != null)
            {
                queryable = queryable.Where(filter);
            }

            return queryable;
        }

        public override Dictionary<string, string>? ToQueryParameters()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();

            dictionary.Add(nameof(Skip), Skip.ToString());
            dictionary.Add(nameof(Take), Take.ToString());

            if (!string.IsNullOrEmpty(OrderBy))
            {
                dictionary.Add(nameof(OrderBy), OrderBy);
                // Unlike the log entry view model, this writes the direction by its enum name and
                // always includes Skip and Take.
                dictionary.Add(nameof(OrderDirection), OrderDirection.ToString());
            }

            return dictionary;
        }
    }
}
