/*
 * Defines the storage contract. It has generic Insert, Delete, Update and Get for any IModel, one
 * typed ITable property per stored kind, and a separate logging interface for counting, querying
 * and truncating log entries.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Management.Automation;
using Serilog.Core;

namespace PowerShellUniversal
{
    /// <summary>
    /// An interface that defines database operations for PowerShell Universal.
    /// </summary>
    public interface IDatabase
    {

        /// <summary>
        /// The IModel constraint guarantees each stored type has a long Id, which the
        /// Get&lt;T&gt;(long) overload keys on.
        /// </summary>
        void Insert<T>(T item) where T : IModel;

        void Delete<T>(T item) where T : IModel;

        void Update<T>(T item) where T : IModel;

        /// <summary>
        /// The parameterless Get returns a sequence, while the overload taking an id returns a
        /// single T.
        /// </summary>
        IEnumerable<T> Get<T>() where T : IModel;

        T Get<T>(long id) where T : IModel;

        void Seed();

        void FailOrphanedJobs();

        ITable<AccessControl> AccessControls { get; }
        
        ITable<Activation> Activations { get; }

        ITable<AppToken> AppTokens { get; }

        ITable<AuthenticationMethod> AuthenticationMethods { get; }

        ITable<PSUBreakpoint> Breakpoints { get; }

        ITable<Computer> Computers { get; }

        ITable<Dashboard> Dashboards { get; }

        ITable<DashboardPage> DashboardPages { get; }

        ITable<DashboardComponent> DashboardComponents { get; }

        ITable<DashboardFramework> DashboardFrameworks { get; }

        ITable<DashboardLog> DashboardLogs { get; }

        ITable<Endpoint> Endpoints { get; }

        ITable<EndpointDocumentation> EndpointDocumentation { get; }

        ITable<GitStatus> GitStatus { get; }

        ITable<GitSettings> GitSettings { get; }

        ITable<ExecutionEnvironment> ExecutionEnvironments { get; }

        ITable<PSUFile> Files { get; }

        ITable<Folder> Folders { get; }

        ITable<HealthCheck> HealthChecks { get; }

        ITable<HotKey> HotKeys { get; }

        ITable<Identity> Identities { get; }
        
        ITable<Job> Jobs { get; }
        
        ITable<JobFeedback> JobFeedback { get; }
        
        ITable<JobParameter> JobParameters { get; }
        
        /// <summary>
        /// JobPipelineOutput and JobPipelineFiles are both typed ITable&lt;JobPipelineOutput&gt;,
        /// so two properties share one element type.
        /// </summary>
        ITable<JobPipelineOutput> JobPipelineOutput { get; }
        
        ITable<JobLog> JobLogs { get; }
        
        ITable<JobOutput> JobOutput { get; }
        
        ITable<License> Licenses { get; }
        
        ITable<LoggingTarget> LoggingTargets { get; }

        ITable<PowerShellMiddleware> Middleware { get; }

        ITable<Module> Modules { get; }
        
        ITable<Page> Pages { get; }
        
        ITable<ProtocolHandler> ProtocolHandlers { get; }

        ITable<PublishedFolder> PublishedFolders { get; }

        ITable<Schedule> Schedules { get; }

        ITable<Script> Scripts { get; }
        
        ITable<ScriptTag> ScriptTags { get; }
        
        ITable<SecretVariable> Secrets { get; }
        
        ITable<Settings> Settings { get; }

        ITable<SystemEvent> SystemEvents { get; }

        ITable<Tag> Tags { get; }

        ITable<Translation> Translations { get; }

        ITable<RateLimitRule> RateLimitRules { get; }

        ITable<Role> Roles { get; }

        ITable<UserSession> UserSessions { get; }

        ITable<Upload> Uploads { get; }

        ITable<Variable> Variables { get; }

        ITable<DbVersion> DbVersions { get; }
        
        ITable<JobPipelineOutput> JobPipelineFiles { get; }

        ITable<Terminal> Terminals { get; }

        ITable<TerminalInstance> TerminalInstances { get; }

        ITable<TerminalHistory> TerminalHistories { get; }

        ITable<Trigger> Triggers { get; }
        ITable<LoginPage> LoginPages { get; }
        ITable<Notification> Notifications { get; }
        ITable<EventHub> EventHubs { get; }
        ITable<EventHubConnection> EventHubConnections { get; }
        
        /// <summary>
        /// Unlike the tables, log entries are reached through IDatabaseLogging rather than an
        /// ITable.
        /// </summary>
        IDatabaseLogging Logging { get; }

        ITable<LogExport> LogExports { get; }

        ITable<VariableValue> VariableValues { get; }


        /// <summary>
        /// Takes a table of any IModel type and returns an ITable of the same type, outside the
        /// fixed properties above.
        /// </summary>
        ITable<T> AddTable<T>(ITable<T> table) where T : IModel;


    }

    /// <summary>
    /// An interface for logging operations against the database.
    /// </summary>
    public interface IDatabaseLogging
    {
        /// <summary>
        /// Takes a Serilog LoggerConfiguration and returns one, so it fits into a chained logger
        /// setup. The logging target and enrichers are supplied by the caller.
        /// </summary>
        Serilog.LoggerConfiguration ConfigureLogging(Serilog.LoggerConfiguration loggerConfiguration, LoggingTarget target, IEnumerable<ILogEventEnricher> enrichers);

        /// <summary>
        /// Count and Query take expression trees rather than compiled delegates, so an
        /// implementation can inspect or translate the filter instead of running it in memory.
        /// </summary>
        long Count(Expression<Func<LogEntry, bool>> query);

        void Truncate();

        /// <summary>
        /// Overloaded with the argument-free Truncate above; this one takes a DateTime groomDate
        /// cutoff.
        /// </summary>
        void Truncate(DateTime groomDate);

        /// <summary>
        /// Defaults are Descending order, skip 0 and take 100. A call with only a filter and
        /// orderBy returns up to 100 entries, and skip 200 with take 100 returns the third page.
        /// </summary>
        IEnumerable<LogEntry> Query(Expression<Func<LogEntry, bool>> query, Expression<Func<LogEntry, object>> orderBy, OrderDirection orderDirection = OrderDirection.Descending, int skip = 0, int take = 100);
    }
}
