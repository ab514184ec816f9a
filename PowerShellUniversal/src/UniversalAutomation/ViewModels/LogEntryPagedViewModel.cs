/*
 * Turns a set of optional log filters into a paged, sorted query over the database's log entries.
 * PopulatePage starts from the caller's predicate, or an always-true one, and appends an AND
 * clause for each filter property that is set. It then uses the combined predicate twice: to count
 * matches into Total and to fetch the Skip/Take page ordered by the property named in OrderBy. The
 * filter and paging properties must be set before PopulatePage runs. ToQueryParameters writes only
 * the ordering back out.
 */
using PowerShellUniversal;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;

namespace UniversalAutomation.ViewModels
{
    /// <summary>
    /// With DataContract, only members marked DataMember are serialized, in the order given by
    /// their Order values.
    /// </summary>
    [DataContract]
    public class LogEntryPagedViewModel : PagedViewModel<LogEntry>
    {
        [DataMember(Order = 1)]
        public override IEnumerable<LogEntry> Page { get; set; }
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
        /// <summary>
        /// A comma-separated list: an entry matches if its Level equals any one item, e.g.
        /// "Error,Warning".
        /// </summary>
        [DataMember(Order = 7)]
        public string Level { get; set; }
        [DataMember(Order = 8)]
        public string Scope { get; set; }
        [DataMember(Order = 9)]
        public string Feature { get; set; }
        [DataMember(Order = 10)]
        public string Resource { get; set; }
        /// <summary>
        /// Matched as a substring of the entry's message, while Feature and Resource must match
        /// exactly.
        /// </summary>
        [DataMember(Order = 11)]
        public string Message { get; set; }
        [DataMember(Order = 12)]
        public string NodeName { get; set; }
        /// <summary>
        /// Inclusive lower bound on Timestamp, with End as the inclusive upper bound; a null on
        /// either side leaves that side open.
        /// </summary>
        [DataMember(Order = 13)]
        public DateTime? Start { get; set; }
        [DataMember(Order = 14)]
        public DateTime? End { get; set; }
        [DataMember(Order = 15)]
        public string Timezone { get; set; }
        /// <summary>
        /// Besides filling Page and Total, this sets OrderBy to "timestamp" when it is null and
        /// replaces a Take of -1 with the match count.
        /// </summary>
        public override void PopulatePage(IDatabase database, Expression<Func<LogEntry, bool>> filter = null)
        {
            if (filter == null)
            {
                // A constant-true predicate lets every criterion below be appended with AndAlso,
                // with no special case for the first one.
                filter = m => true;
            }

            Expression<Func<LogEntry, object>>? expression = null;

            // Default sorting
            if (OrderBy == null)
            {
                OrderBy = "timestamp";
            }

            ParameterExpression parameterExpression = Expression.Parameter(typeof(LogEntry), "s");
            // Builds s => (object)s.<OrderBy>. The Convert boxes value-typed properties such as a
            // DateTime, so one Func<LogEntry, object> key selector serves every sortable property.
            // Expression.Property throws if LogEntry has no property by that name.
            expression = Expression.Lambda<Func<LogEntry, object>>(Expression.Convert(Expression.Property(parameterExpression, OrderBy), typeof(object)), parameterExpression);

            // The caller's filter body is reused with its own parameter, which the criteria below
            // share.
            ParameterExpression parameter = filter.Parameters[0];
            Expression body = filter.Body;

            if (Level.IsNotNullOrEmpty())
            {
                Expression? levelExpression = null;
                foreach (var item in Level.Split(','))
                {
                    if (levelExpression == null)
                    {
                        // The first item starts the chain and each later one is joined with Or.
                        // For example, "Error,Warning" yields (Level == "Error") Or (Level ==
                        // "Warning").
                        levelExpression = Expression.Equal(Expression.Property(parameter, "Level"), Expression.Constant(item));
                    }
                    else
                    {
                        levelExpression = Expression.Or(levelExpression, Expression.Equal(Expression.Property(parameter, "Level"), Expression.Constant(item)));
                    }
                }

                // The whole OR group is ANDed as a single unit with the criteria built so far.
                body = Expression.AndAlso(body, levelExpression);
            }

            if (Scope.IsNotNullOrEmpty())
            {
                Expression? scopeExpression = null;
                // Same OR-of-equalities construction as Level, applied to the Scope property.
                foreach (var item in Scope.Split(','))
                {
                    if (scopeExpression == null)
                    {
                        scopeExpression = Expression.Equal(Expression.Property(parameter, "Scope"), Expression.Constant(item));
                    }
                    else
                    {
                        scopeExpression = Expression.Or(scopeExpression, Expression.Equal(Expression.Property(parameter, "Scope"), Expression.Constant(item)));
                    }
                }

                body = Expression.AndAlso(body, scopeExpression);
            }

            if (Feature.IsNotNullOrEmpty())
            {
                MemberExpression featureMember = Expression.Property(parameter, "Feature");
                ConstantExpression featureValue = Expression.Constant(Feature);
                BinaryExpression equalsFeature = Expression.Equal(featureMember, featureValue);
                body = Expression.AndAlso(body, equalsFeature);
            }

            if (Resource.IsNotNullOrEmpty())
            {
                MemberExpression resourceMember = Expression.Property(parameter, "Resource");
                ConstantExpression resourceValue = Expression.Constant(Resource);
                BinaryExpression equalsResource = Expression.Equal(resourceMember, resourceValue);
                body = Expression.AndAlso(body, equalsResource);
            }

            if (Message.IsNotNullOrEmpty())
            {
                MemberExpression messageMember = Expression.Property(parameter, "Message");
                ConstantExpression messageValue = Expression.Constant(Message);
                // Expression.Call needs an exact MethodInfo, so the string.Contains overload that
                // takes one string argument is looked up by its signature.
                MethodInfo method = typeof(string).GetMethod("Contains", new Type[] { typeof(string) });
                MethodCallExpression containsMessage = Expression.Call(messageMember, method, messageValue);
                body = Expression.AndAlso(body, containsMessage);
            }
            if (NodeName.IsNotNullOrEmpty())
            {
                MemberExpression nodeNameMember = Expression.Property(parameter, "NodeName");
                ConstantExpression nodeNameValue = Expression.Constant(NodeName);
                MethodInfo method = typeof(string).GetMethod("Contains", new Type[] { typeof(string) });
                MethodCallExpression containsNodeName = Expression.Call(nodeNameMember, method, nodeNameValue);
                body = Expression.AndAlso(body, containsNodeName);
            }

            if (Start != null)
            {
                MemberExpression timestampMember = Expression.Property(parameter, "Timestamp");
                ConstantExpression startTimeValue = Expression.Constant(Start.Value);
                BinaryExpression greaterThanStart = Expression.GreaterThanOrEqual(timestampMember, startTimeValue);
                body = Expression.AndAlso(body, greaterThanStart);
            }

            if (End != null)
            {
                MemberExpression timestampMember = Expression.Property(parameter, "Timestamp");
                ConstantExpression endTimeValue = Expression.Constant(End.Value);
                BinaryExpression lessThanEnd = Expression.LessThanOrEqual(timestampMember, endTimeValue);
                body = Expression.AndAlso(body, lessThanEnd);
            }

            // Rebuilding the lambda around the caller's original parameter keeps every Property
            // reference above bound to the one ParameterExpression the lambda declares.
            filter = Expression.Lambda<Func<LogEntry, bool>>(body, parameter);

            // Count runs with the same predicate as the page query, so Total covers every match
            // and not just the entries on this page.
            Total = database.Logging.Count(filter);
            var page = database.Logging.Query(filter, expression, OrderDirection, Skip, Take);

            // A Take of -1 reaches Query unchanged and is only replaced afterwards. For example,
            // with Total 250, Take becomes 250.
            if (Take == -1)
            {
                Take = (int)Total;
            }

            Page = page;
        }

        public override Dictionary<string, string>? ToQueryParameters()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();

            if (!string.IsNullOrEmpty(OrderBy))
            {
                dictionary.Add(nameof(OrderBy), OrderBy);
                // The direction is written as its numeric enum value rather than its name, and
                // Skip and Take are left out.
                dictionary.Add(nameof(OrderDirection), ((int)OrderDirection).ToString());
            }

            return dictionary;
        }
    }
}
