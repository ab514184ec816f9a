/*
 * Filters, counts, orders and pages jobs from the database, and turns its own settings back into
 * query-string parameters. PopulatePage builds the same filtered query twice through ProcessQuery,
 * once to count into Total and once to read the page, and disposes each query after use. The
 * boolean flags leave out archived, triggered, scheduled and child jobs unless they are set, and
 * Status picks a single status or one of two status groups. After the page is read, each returned
 * job is post-processed with more queries of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using PowerShellUniversal;

namespace UniversalAutomation.ViewModels
{
    [DataContract]
    public class JobPagedViewModel : PagedViewModel<Job>
    {
        [DataMember(Order = 1)]
        public override IEnumerable<Job> Page { get; set; }
        [DataMember(Order = 2)]
        public override int Take { get; set; }
        [DataMember(Order = 3)]
        public override int Skip { get; set; }
        [DataMember(Order = 4)]
        public override long? Total { get; set; }
        [DataMember(Order = 5)]
        public override string OrderBy { get; set; }
        [DataMember(Order = 6)]
        public override OrderDirection OrderDirection { get; set; }
        [DataMember(Order = 7)]
        public JobStatus? Status { get; set; }
        [DataMember(Order = 8)]
        public string Tag { get; set; }
        [DataMember(Order = 9)]
        public Identity Identity { get; set; }
        [DataMember(Order = 10)]
        public Script Script { get; set; }
        [DataMember(Order = 11)]
        public bool Child { get; set; }
        [DataMember(Order = 12)]
        public bool Trigger { get; set; }
        [DataMember(Order = 13)]
        public bool Archived { get; set; }
        /// <summary>
        /// Scheduled defaults to true, so scheduled jobs are included unless a caller turns it off,
        /// while the other flags default to false and so exclude their jobs.
        /// </summary>
        [DataMember(Order = 14)]
        public bool Scheduled { get; set; } = true;
        [DataMember(Order = 15)]
        public long ScheduleId { get; set; } 

        /// <summary>
        /// Each call returns a fresh query that the caller must dispose. Every filter is a separate
        /// Where, so a job must pass all of them.
        /// </summary>
        private IDisposableQueryable<Job> ProcessQuery(IDatabase database,
            Expression<Func<Job, bool>> filter = null)
        {
            var query = database.Jobs.NewQuery();

            if (Status.HasValue)
            {
                // Active and Historical act as groups of several stored statuses, while any other
                // value is matched exactly.
                if (Status.Value == JobStatus.Active)
                {
                    query = query.Where(m => m.Status == JobStatus.Running || m.Status == JobStatus.Canceling ||
                                             m.Status == JobStatus.WaitingOnFeedback || m.Status == JobStatus.Queued);
                }
                else if (Status.Value == JobStatus.Historical)
                {
                    query = query.Where(m => m.Status == JobStatus.Canceled || m.Status == JobStatus.Failed ||
                                             m.Status == JobStatus.Completed || m.Status == JobStatus.Warning || m.Status == JobStatus.Error);
                }
                else
                {
                    query = query.Where(m => m.Status == Status.Value);
                }
            }

            if (!Archived)
            {
                query = query.Where(m => !m.Archived);
            }

            if (!Trigger)
            {
                query = query.Where(m => !m.Triggered);
            }

            // A scheduled job is one with a nonzero ScheduleId, so turning Scheduled off keeps
            // only jobs whose ScheduleId is 0.
            if (!Scheduled)
            {
                query = query.Where(m => m.ScheduleId == 0);
            }

            query = query.Include(m => m.Identity);

            // With Child off, only top-level jobs that have no ParentJob are listed.
            if (!Child)
            {
                query = query.Where(m => m.ParentJob == null);
            }

            // An empty or null Tag applies no tag filter at all.
            if (!string.IsNullOrEmpty(Tag))
            {
                query = query.Where(m => m.Tags.Contains(Tag));
            }

            // The caller's filter is added after the built-in ones, so it narrows their result.
            if (filter != null)
            {
                query = query.Where(filter);
            }

            return query;
        }

        /// <summary>
        /// Total counts every matching job regardless of Skip and Take, so a client can work out
        /// the number of pages from it.
        /// </summary>
        public override void PopulatePage(IDatabase database, Expression<Func<Job, bool>> filter = null)
        {
            // Counting uses its own query, disposed at once, so the page is read from a query that
            // has not been consumed.
            var countQuery = ProcessQuery(database, filter);
            Total = countQuery.Count();
            countQuery.Dispose();

            var query = ProcessQuery(database, filter);


            // A Take of -1 means everything: with Total 42, Take becomes 42, and the page holds
            // every matching row after Skip.
            if (Take == -1)
            {
                Take = (int)Total;
            }

            // With no OrderBy, the whole filtered set is returned and Skip and Take are ignored.
            if (OrderBy == null)
            {
                Page = query.ToArray();
            }
            else
            {
                // Column names are compared case-insensitively. The checks are separate ifs, but
                // the names differ, so at most one of them matches.
                if (OrderBy.Equals("Id", StringComparison.OrdinalIgnoreCase))
                {
                    Page = query.Page(m => m.Id, OrderDirection, Skip, Take);
                }

                if (OrderBy.Equals("Status", StringComparison.OrdinalIgnoreCase))
                {
                    Page = query.Page(m => m.Status, OrderDirection, Skip, Take);
                }

                if (OrderBy.Equals("Tags", StringComparison.OrdinalIgnoreCase))
                {
                    Page = query.Page(m => m.Tags, OrderDirection, Skip, Take);
                }

                if (OrderBy.Equals("ScriptFullPath", StringComparison.OrdinalIgnoreCase))
                {
                    Page = query.Page(m => m.ScriptFullPath, OrderDirection, Skip, Take);
                }

                if (OrderBy.Equals("StartTime", StringComparison.OrdinalIgnoreCase))
                {
                    Page = query.Page(m => m.StartTime, OrderDirection, Skip, Take);
                }

                if (OrderBy.Equals("EndTime", StringComparison.OrdinalIgnoreCase))
                {
                    Page = query.Page(m => m.EndTime, OrderDirection, Skip, Take);
                }
            }
            
            // Each returned job gets its children loaded and its script's existence checked.
            // AccessToken and IdToken are cleared, so the page never carries them. An OrderBy
            // that names no handled column leaves Page unset.
            foreach (var item in Page ?? Enumerable.Empty<Job>())
            {
                // Each job runs two extra queries, for its children and for its script, and the
                // using declarations dispose both at the end of each pass.
                using var childQuery = database.Jobs.Where(m => m.ParentJob != null && m.ParentJob.Id == item.Id);
                var children = childQuery.ToList();

                using var scriptQuery = database.Scripts.Where(m => m.FullPath == item.ScriptFullPath);
                // The script counts as deleted when no script has the job's ScriptFullPath.
                item.IsScriptDeleted = !scriptQuery.Exists();
                // A job without children gets null rather than an empty list.
                item.Children = children.Any() ? children : null;
                item.AccessToken = null;
                item.IdToken = null;
            }

            query.Dispose();
        }

        /// <summary>
        /// Only Status, paging, ordering and the Child, Trigger and Scheduled flags are written, so
        /// Tag, Archived, Identity, Script and ScheduleId do not travel through these parameters.
        /// </summary>
        public override Dictionary<string, string> ToQueryParameters()
        {
            var parameters = new Dictionary<string, string>();

            if (Status.HasValue)
            {
                // The enum is written by name, such as "Active", not by number.
                parameters.Add("Status", Status.Value.ToString());
            }

            parameters.Add("Skip", Skip.ToString());
            parameters.Add("Take", Take.ToString());
            // Booleans become "True" or "False".
            parameters.Add("Child", Child.ToString());
            parameters.Add("Trigger", Trigger.ToString());
            parameters.Add("Scheduled", Scheduled.ToString());

            if (!string.IsNullOrEmpty(OrderBy))
            {
                parameters.Add("OrderBy", OrderBy);
                // OrderDirection is sent as its numeric value, and only together with OrderBy.
                parameters.Add("OrderDirection", ((int)OrderDirection).ToString());
            }

            return parameters;
        }
    }
}
