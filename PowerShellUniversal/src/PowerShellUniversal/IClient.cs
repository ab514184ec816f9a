/*
 * Declares the asynchronous service contract for talking to the server. It covers start and stop,
 * the debugger handshake, and get, create, update and remove calls for each stored resource kind.
 * It also covers job, terminal, cache, sync and file-watcher control. Most single-item lookups
 * take a LongRequest id or a StringRequest name and return a Response<T>. Most list lookups return
 * a bare IEnumerable. Every New call passes the whole model and gets a Response of that same type
 * back, while most removals pass the model and return nothing.
 */
using NodaTime;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Management.Automation;
using Newtonsoft.Json;

namespace PowerShellUniversal
{
    [ServiceContract()]
    public interface IClient
    {
        /// <summary>
        /// StartAsync and StopAsync return Task, while every other member returns ValueTask.
        /// </summary>
        Task StartAsync();

        Task StopAsync();

        /// <summary>
        /// Sends a BreakpointHit and receives the DebugAction to take, wrapped in a Response.
        /// SetDebugResultAsync is the matching call that sends a DebugResult and expects no reply.
        /// </summary>
        ValueTask<Response<DebugAction>> BreakpointHitAsync(BreakpointHit breakpointHit);

        ValueTask SetDebugResultAsync(DebugResult result);

        ValueTask<Response<DashboardComponent>> AddDashboardComponent(DashboardComponent dashboardComponent);

        ValueTask<Response<DashboardFramework>> AddDashboardFramework(DashboardFramework item);

        ValueTask<IEnumerable<AppToken>> GetAppTokens();

        ValueTask<IEnumerable<AppToken>> GetAppTokensByIdentity(Identity identity);

        /// <summary>
        /// LongRequest wraps a numeric id, so lookups by id and by name can share a method name and
        /// differ only by wrapper type, as GetRole and GetTag do.
        /// </summary>
        ValueTask<Response<AppToken>> GetAppToken(LongRequest id);

        ValueTask<IEnumerable<Computer>> GetComputers();

        ValueTask<Response<Computer>> GetComputer(LongRequest id);

        ValueTask<IEnumerable<ComputerGroup>> GetComputerGroups();

        ValueTask<Response<ComputerGroup>> GetComputerGroup(LongRequest id);

        ValueTask<IEnumerable<Dashboard>> GetDashboards();

        ValueTask<IEnumerable<DashboardPage>> GetDashboardPages();

        ValueTask<Response<Dashboard>> GetDashboard(LongRequest id);

        ValueTask<IEnumerable<DashboardFramework>> GetDashboardFrameworks();

        ValueTask<Response<EndpointDocumentation>> GetEndpointDocumentationById(LongRequest id);

        ValueTask<Response<Endpoint>> GetEndpoint(LongRequest id);

        ValueTask<IEnumerable<Endpoint>> GetEndpoints();

        ValueTask<IEnumerable<EndpointDocumentation>> GetEndpointDocumentation();

        /// <summary>
        /// Returns a sequence rather than a single Response, so one URL can match zero or more
        /// endpoints.
        /// </summary>
        ValueTask<IEnumerable<Endpoint>> GetEndpointsByUrl(StringRequest url);

        ValueTask<Response<ExecutionEnvironment>> GetEnvironment(LongRequest id);

        ValueTask<Response<ExecutionEnvironment>> GetEnvironmentByName(StringRequest name);

        /// <summary>
        /// Takes the whole ExecutionEnvironment rather than an id wrapper.
        /// </summary>
        ValueTask<Response<EnvironmentConfig>> GetEnvironmentConfig(ExecutionEnvironment environment);

        ValueTask<IEnumerable<ExecutionEnvironment>> GetEnvironments();

        ValueTask<Response<Folder>> GetFolderById(LongRequest id);

        ValueTask<Response<Folder>> GetFolderByName(StringRequest path);

        ValueTask<IEnumerable<Folder>> GetChildFolders(LongRequest id);

        ValueTask<IEnumerable<Folder>> GetFolders();

        ValueTask<IEnumerable<PublishedFolder>> GetPublishedFolders();

        ValueTask<IEnumerable<GitStatus>> GetGitStatus();

        ValueTask<IEnumerable<EventHubConnection>> GetEventHubConnection();

        ValueTask<Response<Identity>> GetIdentity(LongRequest id);

        ValueTask<Response<Identity>> GetIdentityByName(StringRequest name);

        ValueTask<IEnumerable<Identity>> GetIdentities();

        /// <summary>
        /// Each of the four job queries takes and returns a JobPagedViewModel. Paging state travels
        /// in the argument, and a view model of the same type comes back.
        /// </summary>
        ValueTask<UniversalAutomation.ViewModels.JobPagedViewModel> GetJobs(UniversalAutomation.ViewModels.JobPagedViewModel viewModel);

        ValueTask<UniversalAutomation.ViewModels.JobPagedViewModel> GetJobsByIdentity(UniversalAutomation.ViewModels.JobPagedViewModel viewModel);

        ValueTask<UniversalAutomation.ViewModels.JobPagedViewModel> GetJobsByScript(UniversalAutomation.ViewModels.JobPagedViewModel viewModel);

        ValueTask<UniversalAutomation.ViewModels.JobPagedViewModel> GetJobsBySchedule(UniversalAutomation.ViewModels.JobPagedViewModel viewModel);

        /// <summary>
        /// Job lookups key on a JobIdRequest rather than the LongRequest used by other resources.
        /// </summary>
        ValueTask<Response<Job>> GetJob(JobIdRequest id);

        ValueTask<IEnumerable<JobFeedback>> GetJobFeedback(JobIdRequest jobId);

        ValueTask<Response<JobLog>> GetJobLog(JobIdRequest jobId);

        ValueTask<IEnumerable<JobParameter>> GetJobParameter(JobIdRequest jobId);

        ValueTask<IEnumerable<JobPipelineOutput>> GetJobPipelineOutput(JobIdRequest jobId);

        /// <summary>
        /// Overloaded with the LongRequest version below; the argument's wrapper type picks lookup
        /// by name or by id.
        /// </summary>
        ValueTask<Response<Role>> GetRole(StringRequest name);

        ValueTask<Response<Role>> GetRole(LongRequest id);

        ValueTask<IEnumerable<Role>> GetRoles();

        ValueTask<Response<Schedule>> GetSchedule(LongRequest id);

        /// <summary>
        /// Returns a List, unlike the other list lookups, which return IEnumerable.
        /// </summary>
        ValueTask<List<Schedule>> GetSchedules();

        ValueTask<IEnumerable<Schedule>> GetSchedulesByIdentity(Identity identity);

        ValueTask<IEnumerable<Schedule>> GetSchedulesByScript(Script script);

        ValueTask<Response<Script>> GetScript(LongRequest id);

        ValueTask<Response<Script>> GetScriptByName(StringRequest name);

        ValueTask<IEnumerable<Script>> GetScripts();

        ValueTask<IEnumerable<Script>> GetScriptsByFolder(Folder folder);

        ValueTask<IEnumerable<Script>> GetScriptsByIdentity(Identity folder);

        ValueTask<IEnumerable<ScriptParameter>> GetScriptParameters(Script script);

        ValueTask<IEnumerable<Tag>> GetScriptTags(Script script);

        /// <summary>
        /// Secrets use their own SecretRequest and SecretResponse pair instead of an id or name
        /// wrapper.
        /// </summary>
        ValueTask<Response<SecretResponse>> GetSecret(SecretRequest request);

        ValueTask<Response<Settings>> GetSettings();

        ValueTask<Response<Stats>> GetStats();

        /// <summary>
        /// Wraps its list in a Response, unlike most list lookups.
        /// </summary>
        ValueTask<Response<IEnumerable<SystemEvent>>> GetSystemEvents();

        ValueTask<Response<Tag>> GetTag(LongRequest id);

        ValueTask<Response<Tag>> GetTag(StringRequest name);

        ValueTask<IEnumerable<Tag>> GetTags();

        ValueTask<Response<Terminal>> GetTerminal(LongRequest id);

        ValueTask<IEnumerable<Terminal>> GetTerminals();

        ValueTask<IEnumerable<TerminalInstance>> GetTerminalInstance(Terminal terminal);

        ValueTask<IEnumerable<TerminalInstance>> GetTerminalInstances();

        ValueTask<Response<Trigger>> GetTriggerById(LongRequest id);

        ValueTask<Response<Trigger>> GetTriggerByName(StringRequest name);

        ValueTask<IEnumerable<Trigger>> GetTriggers();

        ValueTask<Response<Variable>> GetVariable(LongRequest id);

        ValueTask<Response<Variable>> GetVariableByName(StringRequest name);

        ValueTask<IEnumerable<Variable>> GetVariables();

        ValueTask<Response<ServerInformation>> GetServerInformation();

        /// <summary>
        /// Overloaded to grant a token either for an Identity or from an existing AppToken.
        /// </summary>
        ValueTask<Response<AppToken>> GrantAppToken(Identity identity);

        ValueTask<Response<AppToken>> GrantAppToken(AppToken appToken);

        /// <summary>
        /// Script runs and retries both return an InvokeScriptResponse. InvokeScript starts from a
        /// JobContext, while RetryJob starts from an existing Job.
        /// </summary>
        ValueTask<InvokeScriptResponse> InvokeScript(JobContext jobContext);

        ValueTask<InvokeScriptResponse> RetryJob(Job job);

        /// <summary>
        /// StringRequest is reused here as a plain string carrier for the command's reply.
        /// </summary>
        ValueTask<StringRequest> InvokeTerminalCommand(TerminalCommand terminalCommand);

        ValueTask<Response<License>> SetLicense(License license);

        ValueTask<IEnumerable<License>> GetLicenses();

        ValueTask<Response<AuthenticationMethod>> NewAuthenticationMethod(AuthenticationMethod authenticationMethod);

        ValueTask<Response<ComputerGroup>> NewComputerGroup(ComputerGroup computerGroup);

        ValueTask<Response<Dashboard>> NewDashboard(Dashboard dashboard);

        ValueTask<Response<DashboardPage>> NewDashboardPage(DashboardPage dashboardPage);

        ValueTask<Response<Endpoint>> NewEndpoint(Endpoint endpoint);

        ValueTask<Response<EndpointDocumentation>> NewEndpointDocumentation(EndpointDocumentation endpointDocumentation);

        ValueTask<Response<ExecutionEnvironment>> NewEnvironment(ExecutionEnvironment environment);

        ValueTask<Response<FileAssociation>> NewFileAssociation(FileAssociation fileAssociation);

        ValueTask<Response<Folder>> NewFolder(Folder folder);

        ValueTask<Response<HotKey>> NewHotKey(HotKey hotKey);

        ValueTask<Response<Identity>> NewIdentity(Identity identity);

        ValueTask<Response<LoggingTarget>> NewLoggingTarget(LoggingTarget loggingTarget);

        ValueTask<Response<LoginPage>> NewLoginPage(LoginPage loginPage);

        ValueTask<Response<PublishedFolder>> NewPublishedFolder(PublishedFolder publishedFolder);

        ValueTask<Response<RateLimitRule>> NewRateLimit(RateLimitRule rateLimit);

        ValueTask<Response<Role>> NewRole(Role role);

        ValueTask<Response<Schedule>> NewSchedule(Schedule schedule);

        ValueTask<Response<Script>> NewScript(Script script);

        ValueTask<Response<SystemEvent>> NewSystemEvent(SystemEvent systemEvent);

        ValueTask<Response<Tag>> NewTag(Tag tag);

        ValueTask<Response<Terminal>> NewTerminal(Terminal terminal);

        ValueTask<Response<Translation>> NewTranslation(Translation translation);

        ValueTask<Response<Trigger>> NewTrigger(Trigger trigger);

        ValueTask<Response<Variable>> NewVariable(Variable variable);

        /// <summary>
        /// Removal is overloaded as Remove for AppToken, Endpoint, ExecutionEnvironment, Identity
        /// and Trigger, while other kinds use a named RemoveX method.
        /// </summary>
        ValueTask Remove(AppToken appToken);

        ValueTask RemoveComputerGroup(ComputerGroup item);

        ValueTask RemoveDashboard(Dashboard item);

        ValueTask Remove(Endpoint endpoint);

        ValueTask RemoveEndpointDocumentation(EndpointDocumentation endpoint);

        ValueTask RemoveLicense(License license);

        ValueTask Remove(ExecutionEnvironment execution);

        ValueTask Remove(Identity item);

        ValueTask RemoveSchedule(Schedule item);

        ValueTask RemoveScript(Script item);

        ValueTask RemoveSystemEvent(SystemEvent item);

        ValueTask Remove(Trigger item);

        ValueTask RemoveRole(Role item);

        ValueTask RemoveTag(Tag item);

        /// <summary>
        /// removeSecret is passed alongside the variable to choose whether its secret is removed
        /// too.
        /// </summary>
        ValueTask RemoveVariable(Variable item, bool removeSecret);

        ValueTask<Response<Computer>> UpdateComputer(Computer item);

        ValueTask<Response<ComputerGroup>> UpdateComputerGroup(ComputerGroup item);

        ValueTask<Response<Endpoint>> UpdateEndpoint(Endpoint item);

        ValueTask<Response<ExecutionEnvironment>> UpdateEnvironment(ExecutionEnvironment item);

        ValueTask<Response<Identity>> UpdateIdentity(Identity item);

        ValueTask<Response<JobFeedback>> UpdateJobFeedback(JobFeedback item);

        ValueTask<Response<Schedule>> UpdateSchedule(Schedule schedule);

        ValueTask<Response<Script>> UpdateScript(Script item);

        ValueTask<Response<Settings>> UpdateSettings(Settings item);

        ValueTask<Response<Tag>> UpdateTag(Tag item);

        ValueTask<Response<Trigger>> UpdateTrigger(Trigger item);

        ValueTask<Response<Variable>> UpdateVariable(Variable item);

        /// <summary>
        /// Secret variables have a separate update call from UpdateVariable, though both take and
        /// return a Variable.
        /// </summary>
        ValueTask<Response<Variable>> UpdateSecretVariable(Variable item);

        ValueTask StartDashboard(Dashboard dashboard);

        ValueTask StopDashboard(Dashboard dashboard);

        /// <summary>
        /// Starting returns the new TerminalInstance in a Response, and StopTerminalInstance takes
        /// that instance back.
        /// </summary>
        ValueTask<Response<TerminalInstance>> StartTerminalInstance(Terminal terminal);

        ValueTask StopJob(Job job);

        ValueTask StopTerminalInstance(TerminalInstance item);

        ValueTask SyncConfiguration(SyncRequest request);

        /// <summary>
        /// broadcast is passed alongside the component id to the sync call.
        /// </summary>
        ValueTask SyncComponent(StringRequest id, bool broadcast);

        /// <summary>
        /// Cache entries are written as a whole CacheItem, but read and removed by a StringRequest
        /// id.
        /// </summary>
        ValueTask SetCacheItem(CacheItem cacheItem);

        ValueTask<Response<CacheItem>> GetCacheItem(StringRequest id);

        ValueTask RemoveCacheItem(StringRequest id);

        ValueTask ClearCache();

        ValueTask SetAgentInformation(AgentInformation agentInformation);

        ValueTask Log(AgentLogMessage message);

        ValueTask<Response<Module>> ImportModule(Module module);

        ValueTask<Response<IEnumerable<Variable>>> ImportSecrets();

        ValueTask<Response<string>> GetTranslation(TranslationRequest request);

        ValueTask ClearCachedClaims();

        ValueTask<Response<string>> SendWebSocketEvent(WebsocketEvent websocketEvent);

        /// <summary>
        /// Suspend and resume form a pair with no arguments or results.
        /// </summary>
        ValueTask SuspendFileWatcher();

        ValueTask ResumeFileWatcher();

        ValueTask<Response<string>> ResourceRequest(ResourceRequest resourceRequest);

        ValueTask SendNotification(Notification notification);
    }
}
