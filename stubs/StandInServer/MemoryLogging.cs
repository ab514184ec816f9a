using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using PowerShellUniversal;
using Serilog.Core;

namespace StandInServer
{
    /// <summary>
    /// The server's log store, in memory: the agents' log messages as log entries. A take below
    /// zero takes every entry.
    /// </summary>
    public class MemoryLogging : IDatabaseLogging
    {
        private readonly List<LogEntry> _entries = new List<LogEntry>();

        public void Add(LogEntry entry)
        {
            lock (_entries)
            {
                _entries.Add(entry);
            }
        }

        public long Count(Expression<Func<LogEntry, bool>> query) => Snapshot().LongCount(query);

        public IEnumerable<LogEntry> Query(Expression<Func<LogEntry, bool>> query, Expression<Func<LogEntry, object>> orderBy, OrderDirection orderDirection = OrderDirection.Descending, int skip = 0, int take = 100)
        {
            var filtered = Snapshot().Where(query);
            var page = (orderDirection == OrderDirection.Ascending ? filtered.OrderBy(orderBy) : filtered.OrderByDescending(orderBy)).Skip(skip);
            return (take < 0 ? page : page.Take(take)).ToList();
        }

        public Serilog.LoggerConfiguration ConfigureLogging(Serilog.LoggerConfiguration loggerConfiguration, LoggingTarget target, IEnumerable<ILogEventEnricher> enrichers) => throw new NotSupportedException();

        public void Truncate() => throw new NotSupportedException();

        public void Truncate(DateTime groomDate) => throw new NotSupportedException();

        private IQueryable<LogEntry> Snapshot()
        {
            lock (_entries)
            {
                return _entries.ToList().AsQueryable();
            }
        }
    }
}
