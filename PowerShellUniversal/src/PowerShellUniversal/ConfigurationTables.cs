/*
 * Gathers one typed table for each kind of record into a single object that other code reaches by
 * property. The constructor gives each table it assigns a fresh, empty MemoryTable, so every
 * instance starts with its own in-memory store and no rows, and two instances share nothing. Each
 * row type must implement IModel, because MemoryTable keys rows by their long Id and assigns new
 * Ids on insert. The tables are independent of one another: the class keeps no links or ordering
 * between them.
 */
namespace PowerShellUniversal
{
    public class ConfigurationTables
    {
        /// <summary>
        /// Returns the table it is given, unchanged. The T : IModel constraint is checked at
        /// compile time for every table routed through it, matching MemoryTable's own constraint.
        /// </summary>
        private ITable<T> AddTable<T>(ITable<T> table) where T : IModel
        {
            return table;
        }

        /// <summary>
        /// The order of assignment has no effect, because each table is built on its own without
        /// reading any other.
        /// </summary>
        public ConfigurationTables()
        {
            AccessControls = AddTable(new MemoryTable<AccessControl>());
            AuthenticationMethods = AddTable(new MemoryTable<AuthenticationMethod>());
            Breakpoints = AddTable(new MemoryTable<PSUBreakpoint>());
            Dashboards = AddTable(new MemoryTable<Dashboard>());
            DashboardComponents = AddTable(new MemoryTable<DashboardComponent>());
            DashboardFrameworks = AddTable(new MemoryTable<DashboardFramework>());
            DashboardLogs = AddTable(new MemoryTable<DashboardLog>());
            Endpoints = AddTable(new MemoryTable<Endpoint>());
            EndpointDocumentation = AddTable(new MemoryTable<EndpointDocumentation>());
            Computers = AddTable(new MemoryTable<Computer>());
            ComputerGroups = AddTable(new MemoryTable<ComputerGroup>());
            ExecutionEnvironments = AddTable(new MemoryTable<ExecutionEnvironment>());
            FileAssociations = AddTable(new MemoryTable<FileAssociation>());
            Folders = AddTable(new MemoryTable<Folder>());
            HotKeys = AddTable(new MemoryTable<HotKey>());
            Licenses = AddTable(new MemoryTable<License>());
            Middleware = AddTable(new MemoryTable<PowerShellMiddleware>());
            ProtocolHandlers = AddTable(new MemoryTable<ProtocolHandler>());
            PublishedFolders = AddTable(new MemoryTable<PublishedFolder>());
            Settings = AddTable(new MemoryTable<Settings>());
            Schedules = AddTable(new MemoryTable<Schedule>());
            Scripts = AddTable(new MemoryTable<Script>());
            ScriptTags = AddTable(new MemoryTable<ScriptTag>());
            SystemEvents = AddTable(new MemoryTable<SystemEvent>());
            Tags = AddTable(new MemoryTable<Tag>());
            Terminals = AddTable(new MemoryTable<Terminal>());
            RateLimitRules = AddTable(new MemoryTable<RateLimitRule>());
            Roles = AddTable(new MemoryTable<Role>());
            Variables = AddTable(new MemoryTable<Variable>());
            Triggers = AddTable(new MemoryTable<Trigger>());
            Translations = AddTable(new MemoryTable<Translation>());
            LoginPages = AddTable(new MemoryTable<LoginPage>());
            LoggingTargets = AddTable(new MemoryTable<LoggingTarget>());
            Modules = AddTable(new MemoryTable<Module>());
            Pages = AddTable(new MemoryTable<Page>());
            DashboardPages = AddTable(new MemoryTable<DashboardPage>());
            EventHubs = AddTable(new MemoryTable<EventHub>());
        }

        public ITable<AccessControl> AccessControls { get; private set; }
        /// <summary>
        /// The only table property with a public setter, so outside code can put its own
        /// ITable&lt;AppToken&gt; in place.
        /// </summary>
        public ITable<AppToken> AppTokens { get; set; }
        public ITable<AuthenticationMethod> AuthenticationMethods { get; private set; }
        public ITable<PSUBreakpoint> Breakpoints { get; private set; }
        public ITable<Dashboard> Dashboards { get; private set; }
        public ITable<DashboardComponent> DashboardComponents { get; private set; }
        public ITable<DashboardFramework> DashboardFrameworks { get; private set; }
        public ITable<DashboardLog> DashboardLogs { get; private set; }
        public ITable<Endpoint> Endpoints { get; private set; }
        /// <summary>
        /// The property has the same name as its row type; within this class the bare name can
        /// refer to either, depending on context.
        /// </summary>
        public ITable<EndpointDocumentation> EndpointDocumentation { get; private set; }
        public ITable<ExecutionEnvironment> ExecutionEnvironments { get; private set; }
        public ITable<GitStatus> GitStatus { get; private set; }
        public ITable<Computer> Computers { get; private set; }
        public ITable<FileAssociation> FileAssociations { get; private set; }
        public ITable<Folder> Folders { get; private set; }
        public ITable<HealthCheck> HealthChecks { get; private set; }
        public ITable<HotKey> HotKeys { get; private set; }
        public ITable<Identity> Identities { get; private set; }
        public ITable<LoggingTarget> LoggingTargets { get; private set; }
        public ITable<Job> Jobs { get; private set; }
        public ITable<JobFeedback> JobFeedback { get; private set; }
        public ITable<JobParameter> JobParameters { get; private set; }
        public ITable<JobPipelineOutput> JobPipelineOutput { get; private set; }
        public ITable<JobOutput> JobOutput { get; private set; }
        public ITable<License> Licenses { get; private set; }
        public ITable<PowerShellMiddleware> Middleware { get; private set; }
        public ITable<PowerShellVersion> PowerShellVersions { get; private set; }
        public ITable<ProtocolHandler> ProtocolHandlers { get; private set; }
        public ITable<PublishedFolder> PublishedFolders { get; private set; }
        public ITable<Schedule> Schedules { get; private set; }
        public ITable<Script> Scripts { get; private set; }
        public ITable<ScriptTag> ScriptTags { get; private set; }
        public ITable<Settings> Settings { get; private set; }
        public ITable<SystemEvent> SystemEvents { get; private set; }
        public ITable<Tag> Tags { get; private set; }
        public ITable<Terminal> Terminals { get; private set; }
        public ITable<TerminalInstance> TerminalInstances { get; private set; }
        public ITable<Translation> Translations { get; private set; }
        public ITable<RateLimitRule> RateLimitRules { get; private set; }
        public ITable<Role> Roles { get; private set; }
        public ITable<Variable> Variables { get; private set; }
        public ITable<DbVersion> DbVersions { get; private set; }
        public ITable<JobLog> JobLogs { get; private set; }
        /// <summary>
        /// Holds the same row type as JobPipelineOutput but is a separate property, so the two can
        /// refer to different tables.
        /// </summary>
        public ITable<JobPipelineOutput> JobPipelineFiles { get; private set; }
        public ITable<Trigger> Triggers { get; private set; }
        public ITable<LoginPage> LoginPages { get; private set; }
        public ITable<Module> Modules { get; private set; }
        public ITable<Page> Pages { get; private set; }
        public ITable<DashboardPage> DashboardPages { get; private set; }
        public ITable<EventHub> EventHubs { get; private set; }
        public ITable<ComputerGroup> ComputerGroups { get; private set; }
    }
}
