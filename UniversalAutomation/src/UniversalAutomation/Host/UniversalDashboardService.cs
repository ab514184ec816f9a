/*
 * Hosts an app built by a PowerShell startup script and answers the parent process's calls about
 * it. StartupInfo stores the startup message that StartDashboard and ExecuteEndpoint later read.
 * If the app is already started, StartupInfo also restarts it. StartDashboard runs the startup
 * script in one runspace, caches the returned hashtable as JSON, then builds an execution service
 * and a scheduler that share one endpoint service, state request service and hub proxy.
 * ExecuteEndpoint builds an execution context from each request, finds the endpoint, checks roles,
 * runs it through the execution service and serializes the output. The remaining methods read or
 * forward to that shared state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using Newtonsoft.Json;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using PowerShellUniversal;
using StackExchange.Profiling;
using UniversalDashboard.Execution;
using UniversalDashboard.Interfaces;
using UniversalDashboard.Services;
using UniversalDashboard;
using UniversalDashboard.Models;
using UniversalDashboard.Utilities;
// ReSharper disable RedundantAssignment

namespace UniversalAutomation.Host
{
    /// <summary>
    /// Most members reach fields that StartDashboard fills, so they depend on a start having run.
    /// Continue and RegisterEndpoint call _executionService directly, and it is only set after a
    /// start that returned an app.
    /// </summary>
    public class UniversalDashboardService : IDashboardServer, IChildProcess
    {
        private UniversalDashboard.Services.StateRequestService _stateRequestService;
        private UniversalDashboard.DashboardHubProxy _dashboardHubProxy;
        private ScheduledEndpointManager _scheduledEndpointManager;
        /// <summary>
        /// Has a single slot, so StartDashboard runs one at a time, including a restart requested
        /// through StartupInfo. The finally block of StartDashboard releases it whatever the
        /// outcome.
        /// </summary>
        private readonly SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1);
        /// <summary>
        /// Auto-reset event that StartupInfo sets each time it stores a new startup message.
        /// </summary>
        private AutoResetEvent startInfoSent;
        /// <summary>
        /// The last message passed to StartupInfo. StartDashboard reads its environment, flags and
        /// theme, and ExecuteEndpoint reads the dashboard name and app from it.
        /// </summary>
        private DashboardStartup startupInfoMessage;
        private PowerShellExecutionService _executionService;
        private UniversalDashboard.Execution.EndpointService _endpointService;
        /// <summary>
        /// JSON of the app hashtable returned by the startup script. It is null after a start that
        /// returned no app, and GetDashboard then answers with an empty string.
        /// </summary>
        private string _dashboard;
        private readonly IDashboardClient _client;
        /// <summary>
        /// Set to true as soon as the startup script has been invoked, even when it returned no
        /// app. From then on, each StartupInfo call triggers a full restart.
        /// </summary>
        private bool _isStarted = false;
        private readonly IClient _universalClient;
        /// <summary>
        /// Text gathered from the startup script's error stream when no app was returned. It is
        /// reset to null at the beginning of every StartDashboard.
        /// </summary>
        private string _startupError;
        private string _title;
        private ExecutionEnvironment _environment;
        /// <summary>
        /// PowerShell type names that ExecuteEndpoint refuses to serialize when the first result
        /// object carries one of them.
        /// </summary>
        private string[] _blacklistTypes = new[] {"System.ServiceProcess.ServiceController"};

        public UniversalDashboardService(IDashboardClient client, IClient universalClient)
        {
            _client = client;
            startInfoSent = new AutoResetEvent(false);
            _universalClient = universalClient;
        }

        /// <summary>
        /// Tears down the previous execution service and scheduler when restarting, then builds
        /// session state and runs the startup script. It serializes the returned app, creates the
        /// execution service and scheduler, and reports StartupComplete. Failures are logged and
        /// reported through StartupError instead of being thrown.
        /// </summary>
        public async ValueTask StartDashboard()
        {
            await _semaphoreSlim.WaitAsync();
            _startupError = null;
            
            // On a restart, the old execution service is disposed and the scheduler is stopped
            // synchronously before any replacement is built. Setting _executionService to null
            // also lets the finally block dispose the new factory if this start fails.
            if (_isStarted)
            {
                _endpointService = new UniversalDashboard.Execution.EndpointService(_client);
                
                _executionService?.Dispose();
                _executionService = null;
                
                _scheduledEndpointManager?.StopAsync(new CancellationToken()).Wait();
                
                _scheduledEndpointManager = null;
            }
            
            _endpointService = new UniversalDashboard.Execution.EndpointService(_client);
         
            // Messages from EnvironmentConfigService reach the client log only when startup
            // logging is enabled.
            if (!startupInfoMessage.DisableStartupLog)
            {
                EnvironmentConfigService.LogAction = message => _client.LogInfo(message);
            }

            UDRunspaceFactory runspaceFactory = null;
            try
            {
                if (!startupInfoMessage.DisableStartupLog)
                {
                    await _client.LogInfo("Creating services.");
                }

                _stateRequestService = new StateRequestService();
                _dashboardHubProxy = new DashboardHubProxy(_client, _endpointService.SessionManager);

                // Each variable added here is visible to the startup script and to runspaces built
                // from this state. For example, $UDDefaultTheme is "AntDesign" when the startup
                // message carries no theme.
                var sessionState =
                    EnvironmentConfigService.CreateSessionState(startupInfoMessage.Environment);
                sessionState.Variables.Add(new SessionStateVariableEntry(UniversalDashboard.Constants.EndpointService, _endpointService, string.Empty));
                sessionState.Variables.Add(new SessionStateVariableEntry("CacheClient", _client, string.Empty));
                sessionState.Variables.Add(new SessionStateVariableEntry("UniversalClient", _universalClient, string.Empty));
                sessionState.Variables.Add(new SessionStateVariableEntry("ResourceClient", new GrpcResourceClient(_universalClient), string.Empty));
                sessionState.Variables.Add(new SessionStateVariableEntry("UDDefaultTheme", startupInfoMessage.DefaultTheme ?? "AntDesign", string.Empty));
                sessionState.Variables.Add(new SessionStateVariableEntry("DashboardId", startupInfoMessage.DashboardId, string.Empty));
                sessionState.Variables.Add(new SessionStateVariableEntry("PSUBasePath", startupInfoMessage.BasePath, string.Empty));
                
                var environment = startupInfoMessage.Environment.Environment;
                _environment = environment;
                
                // Only these four runspace settings are copied into a fresh ExecutionEnvironment
                // for the factories. Its other properties keep their defaults, while the full
                // environment stays in _environment.
                var environmentCopy = new ExecutionEnvironment()
                {
                    PersistentRunspace = environment.PersistentRunspace,
                    RunspaceRecycling = environment.RunspaceRecycling,
                    MaxRunspaces = environment.MaxRunspaces,
                    EnableDebugger = environment.EnableDebugger
                };

                var hostState = new HostState
                {
                    EndpointService = _endpointService,
                    DashboardHub = _dashboardHubProxy,
                    StateRequestService = _stateRequestService,
                    DisableInteractiveHost = startupInfoMessage.DisableInteractiveHost
                };

                runspaceFactory = new UDRunspaceFactory(sessionState, _universalClient, hostState, environmentCopy);
                
                // This one runspace runs the startup script and is the thread's default runspace
                // while it does. It is cleared again before the execution service is created.
                using (var runspace = runspaceFactory.GetRunspace())
                {
                    Runspace.DefaultRunspace = runspace.Runspace;

                    using (var powerShell = PowerShell.Create())
                    {
                        powerShell.Runspace = runspace.Runspace;

                        if (startupInfoMessage.Debug)
                        {
                            powerShell.AddScript("$DebugPreference = 'Continue'");
                        }

                        // The process startup script is dot-sourced first. Single quotes are
                        // doubled so the path survives inside a single-quoted string: a path
                        // containing it's becomes it''s.
                        if (_environment.ProcessStartupScript.IsNotNullOrEmpty())
                        {
                            powerShell.AddStatement().AddScript($". '{_environment.ProcessStartupScript.Replace("'", "''")}'");
                        }
                        
                        // Without a startup script, the environment's command is called by its
                        // module-qualified name, Module\Command. Otherwise the startup script is
                        // dot-sourced the same way as the process script.
                        if (string.IsNullOrEmpty( startupInfoMessage.Environment.StartupScript))
                        {
                            powerShell.AddStatement().AddScript($"{startupInfoMessage.Environment.Module}\\{startupInfoMessage.Environment.Command}");
                        }
                        else
                        {
                            powerShell.AddStatement().AddScript($". '{startupInfoMessage.Environment.StartupScript.Replace("'", "''")}'");
                        }

                        // Output is read as Hashtable, and only the first item is taken as the app
                        // definition.
                        var result = powerShell.Invoke<Hashtable>();
                        var dashboard = result.FirstOrDefault();
                        _isStarted = true;

                        StringBuilder sb = new StringBuilder();

                        // For each error, its message and script stack trace are logged, plus the
                        // exception stack trace when there is one. The builder's text is kept as
                        // _startupError only when no app came back.
                        if (powerShell.HadErrors)
                        {
                            foreach (ErrorRecord error in powerShell.Streams.Error)
                            {
                                sb.AppendLine(error.ToString());
                                await _client.LogError("Startup: " + error.ToString());
                                sb.AppendLine(error.ScriptStackTrace.ToString());
                                await _client.LogError("Startup: " + error.ScriptStackTrace.ToString());
                                
                                if (error.Exception != null)
                                {
                                    sb.AppendLine(error.Exception.ToString());
                                    await _client.LogError("Startup: " + error.Exception.StackTrace);
                                }
                            }
                        }

                        // Returning here skips StartupComplete and the final "configuration
                        // complete" log. The finally block still disposes the factory, because
                        // _executionService is still null.
                        if (dashboard == null)
                        {
                            _dashboard = null;
                            await _client.LogError("Failed to get app. App was null. Make sure to return an app from your script.");
                            await _client.StartupError("Error starting app. Please check logs for startup errors.");
                            _startupError = sb.ToString();
                            return;
                        }
                        else
                        {
                            // With a persistent runspace, the original factory is kept and no new
                            // session state is generated.
                            if(!startupInfoMessage.Environment.Environment.PersistentRunspace)
                            {
                                // Recreate the runspace factory since the command used to load
                                // the dashboard was tied to the initial session state object.
                                var newSessionState = UDRunspaceFactory.GenerateInitialSessionState(runspace.Runspace.SessionStateProxy, _universalClient, startupInfoMessage.DisableStartupLog);
                                var newFactory = new UDRunspaceFactory(newSessionState, _universalClient, hostState, environmentCopy);
                                
                                runspaceFactory.Dispose();
                                runspaceFactory = newFactory;
                            }
                        }

                        // Null when the hashtable has no "title" key.
                        _title = dashboard["title"]?.ToString();

                        // The JSON is produced once per start and handed unchanged to every
                        // session by GetDashboard.
                        var settings = new JsonSerializerSettings();
                        settings.ContractResolver = new CustomContractResolver();

                        _dashboard = JsonConvert.SerializeObject(dashboard, Formatting.None, settings);
                    }

                    // Clears the thread's default runspace so later code on this thread does not
                    // pick up the startup runspace.
                    Runspace.DefaultRunspace.Dispose();
                    Runspace.DefaultRunspace = null;
                }

                // The execution service takes over the runspace factory here. From this point the
                // finally block no longer disposes the factory, because _executionService is
                // non-null.
                _executionService = new PowerShellExecutionService(_dashboardHubProxy, _stateRequestService, runspaceFactory, _endpointService, startupInfoMessage, _universalClient);
                _scheduledEndpointManager = new ScheduledEndpointManager(_executionService, _endpointService, startupInfoMessage.Timeout);
                
                if (!startupInfoMessage.DisableStartupLog)
                {
                    await _client.LogInfo("Starting scheduler.");
                }

                // The scheduler is started synchronously and only then attached to the endpoint
                // service.
                _scheduledEndpointManager.StartAsync(new CancellationTokenSource().Token).Wait();
                _endpointService.ScheduledEndpointManager = _scheduledEndpointManager;
                
                // Reached only when every step above succeeded.
                await _client.StartupComplete();
            }
            catch (ActionPreferenceStopException rex) // Yes, this is a "normal" exception if there's an error in the script.
            {
                // This path logs the script error record and its script stack trace, then reports
                // StartupError with an empty message.
                await _client.LogError("Failed to get dashboard. ");
                await _client.LogError(rex.ErrorRecord.ToString());
                await _client.LogError(rex.ErrorRecord.ScriptStackTrace);

                await _client.StartupError(string.Empty);
            }
            catch (Exception ex)
            {
                // Only the type of the inner exception is logged, not its message.
                await _client.LogError("Failed to get dashboard. " + ex.Message + " " + ex.GetType()?.ToString());
                await _client.LogError("Inner Exception: " + ex.InnerException?.GetType().ToString());

                await _client.StartupError(string.Empty);
            }
            finally
            {
                // A factory that no execution service took over is released here.
                if (_executionService == null)
                {
                    runspaceFactory?.Dispose();
                }

                // Released after success, early return or exception alike, so a later start can
                // proceed.
                _semaphoreSlim.Release();
            }
            
            // Runs after either catch block as well, but not after the early return for a missing
            // app.
            if (!startupInfoMessage.DisableStartupLog)
            {
                await _client.LogInfo("Dashboard configuration complete.");
            }
        }

        /// <summary>
        /// Stores the startup message and signals startInfoSent. A call made before the app has
        /// started only records the message, while a later call restarts the app with the new
        /// message. Any exception is returned as its message plus stack trace, otherwise the result
        /// is the startup error text or an empty string.
        /// </summary>
        public async ValueTask<StringRequest> StartupInfo(DashboardStartup request)
        {
            try 
            {
                startupInfoMessage = request;
                startInfoSent.Set();
                
                if (_isStarted)
                {
                    await StartDashboard();
                }
            }
            catch (Exception ex)
            {
                return new StringRequest(ex.Message + System.Environment.NewLine + ex.StackTrace);
            }
            
            return new StringRequest(_startupError ?? string.Empty);
        }

        /// <summary>
        /// Passes the id to the execution service's Continue; the method itself does nothing
        /// asynchronous.
        /// </summary>
        public async ValueTask Continue(StringRequest id)
        {
            _executionService.Continue(id.Value);
            await Task.CompletedTask;
        }

        /// <summary>
        /// Records the connection id on the session's page entry first, then tells the hub proxy
        /// which session owns that connection.
        /// </summary>
        public async ValueTask SetSessionId(DashboardSetSessionId request)
        {
            await Task.CompletedTask;
            _endpointService.SessionManager.GetSession(request.SessionId).Pages[request.PageId].ConnectionId = request.ConnectionId;
            _dashboardHubProxy.SetConnectionId(request.ConnectionId, request.SessionId);
        }

        /// <summary>
        /// Hands the client's state answer to the state request service, keyed by the request id.
        /// </summary>
        public async ValueTask RequestStateResponse(DashboardRequestStateResponse request)
        {
            await Task.CompletedTask;
            _stateRequestService.Set(request.RequestId, request.State);
        }

        /// <summary>
        /// Starts a session for the requesting page with its user, app token and API URL before
        /// returning the cached app JSON. An empty string is returned when no app was produced.
        /// </summary>
        public async ValueTask<StringRequest> GetDashboard(DashboardInfo request)
        {
            await Task.CompletedTask;
            _endpointService.SessionManager.StartSession(request.SessionId, request.PageId, request.ClaimsPrincipal, request.AppToken, request.ApiUrl);
            return string.IsNullOrEmpty(_dashboard) ? string.Empty : _dashboard;
        }

        /// <summary>
        /// The title may be null when the app hashtable had no "title" key.
        /// </summary>
        public async ValueTask<StringRequest> GetTitle()
        {
            await Task.CompletedTask;
            return _title;
        }

        public async ValueTask<StringRequest> GetStartupError()
        {
            await Task.CompletedTask;
            return string.IsNullOrEmpty(_startupError) ? string.Empty : _startupError;
        }

        /// <summary>
        /// Builds an execution context from the request and finds the endpoint for the session and
        /// page. It enforces role restrictions, runs the endpoint, and turns the PowerShell output
        /// into a JSON or string payload. Missing endpoints, role denials and exceptions come back
        /// as result types instead of being thrown.
        /// </summary>
        public async ValueTask<DashboardExecuteEndpointResponse> ExecuteEndpoint(DashboardExecuteEndpointRequest request)
        {
            var endpointId = request.EndpointId;

            // Inline script content is registered as a temporary endpoint under a fresh GUID name,
            // and the finally block unregisters it.
            if (!string.IsNullOrEmpty(request.Content))
            {
                var endpoint = new UniversalDashboard.Models.Endpoint();
                endpoint.Name = Guid.NewGuid().ToString();
                endpointId = endpoint.Name;
                endpoint.ScriptBlock = ScriptBlock.Create(request.Content);
                _endpointService.Register(endpoint);
            }
            
            // A static value is returned straight away, before any context is built or roles are
            // checked.
            var ep = _endpointService.Get(endpointId, null, null);
            if (ep?.StaticValue != null)
            {
                return new DashboardExecuteEndpointResponse() { Data =  ep.StaticValue };
            }

            var context = new PowerShellUniversal.ExecutionContext();
 
            using (var profileStep = MiniProfiler.Current.Step("DashboardService.SetupExecutionContext"))
            {
                if (!string.IsNullOrEmpty(request.UserName))
                {
                    // Exposed to scripts as $user.
                    context.Variables.Add("user", request.UserName); // Legacy
                }

                if (!string.IsNullOrEmpty(request.Location))
                {
                    // The location arrives as base64 text of UTF-8 JSON, which is decoded and then
                    // deserialized into Location.
                    var location = JsonConvert.DeserializeObject<Location>(Encoding.UTF8.GetString(Convert.FromBase64String(request.Location)));
                    context.Variables.Add("Location", location);
                }
                
                context.Variables.Add("DashboardName", startupInfoMessage.DashboardName);
                context.Variables.Add("UDApp", startupInfoMessage.Dashboard);

                if (request.ClaimsPrincipal != null)
                {
                    context.ClaimsPrincipal = request.ClaimsPrincipal;
                }

                // Uploads keyed by name keep only the first entry for each name. An upload named
                // "body" in any letter case is also stored under EventData.
                foreach (var file in request.Uploads)
                {
                    if (!context.Files.ContainsKey(file.Name))
                    {
                        var upload = new Upload()
                        {
                            Name = file.Value.Name,
                            ContentType = file.Value.ContentType,
                            FileName = file.Value.FileName
                        };
                        
                        context.Files.Add(file.Name, upload);
                        
                        if (file.Name.Equals("body", StringComparison.OrdinalIgnoreCase))
                        {
                            context.Files.Add("EventData", upload);
                        }
                    }
                }

                // Keys already present are never overwritten, so request variables cannot replace
                // user, Location, DashboardName or UDApp. For each collection, the first entry
                // with a given key wins.
                foreach (var variable in request.Variables)
                {
                    if (!context.Variables.ContainsKey(variable.Key))
                    {
                        context.Variables.Add(variable.Key, variable.Value);
                    }
                }

                foreach (var header in request.Headers)
                {
                    if (!context.Headers.ContainsKey(header.Key))
                    {
                        context.Headers.Add(header.Key, header.Value);
                    }
                }
                
                foreach (var parameter in request.Query)
                {
                    if (!context.Query.ContainsKey(parameter.Key))
                    {
                        context.Query.Add(parameter.Key, parameter.Value);
                    }
                }
                
                foreach (var cookie in request.Cookies)
                {
                    if (!context.Cookies.ContainsKey(cookie.Key))
                    {
                        context.Cookies.Add(cookie.Key, cookie.Value);
                    }
                }

                // The lookup for "body" is case-sensitive here, unlike the upload name check
                // above.
                var body = request.Variables.FirstOrDefault(m => m.Key.Equals("body"));

                if (body != null)
                {
                    // Parsing is tried in order: bool, then int and DateTime after trimming double
                    // quotes, then JSON. For example, "true" becomes the bool true, "\"42\""
                    // becomes the int 42, and {"a":1} goes through ConvertFrom-Json.
                    try
                    {
                        // Parse common objects if possible.
                        if (bool.TryParse(body.Value, out var boolValue))
                        {
                            context.Variables.Add("EventData", boolValue);
                        }
                        else if (int.TryParse(body.Value.Trim('"'), out var intValue))
                        {
                            context.Variables.Add("EventData", intValue);
                        }
                        else if (DateTime.TryParse(body.Value.Trim('"'), CultureInfo.InvariantCulture,
                                     DateTimeStyles.RoundtripKind, out var datetimeValue))
                        {
                            context.Variables.Add("EventData", datetimeValue);
                        }
                        else
                        {
                            using (var deserializeProfile = MiniProfiler.Current.Step("DashboardService.DeserializeBody"))
                            using (var powerShell = PowerShell.Create())
                            {
                                
                                // The body text is converted to PowerShell objects by the
                                // ConvertFrom-Json cmdlet in a separate PowerShell instance.
                                powerShell.AddCommand("ConvertFrom-Json")
                                    .AddParameter("InputObject", body.Value);
                                    
                                var result = powerShell.Invoke();

                                foreach (var psObject in result)
                                {
                                    foreach (var property in psObject.Properties)
                                    {
                                        // Only direct properties are checked. A property whose
                                        // object carries a $type marker naming the Upload type is
                                        // replaced by an Upload built from its ContentType,
                                        // FileName and Name.
                                        if (property.Value is PSObject propertyObject)
                                        {
                                            if (propertyObject.Properties.Any(m => m.Name == "$type") && propertyObject.Properties["$type"].Value.ToString() == "PowerShellUniversal.Upload, PowerShellUniversal")
                                            {
                                                property.Value = new Upload()
                                                {
                                                    ContentType = propertyObject.Properties["ContentType"].Value.ToString(),
                                                    FileName = propertyObject.Properties["FileName"].Value.ToString(),
                                                    Name = propertyObject.Properties["Name"].Value.ToString()
                                                };
                                            }
                                        }
                                    }
                                    
                                    // The $type marker is removed from each top-level object so it
                                    // does not reach the script.
                                    if(psObject.Properties.Any(m => m.Name == "$type"))
                                    {
                                        psObject.Properties.Remove("$type");
                                    }
                                }
                                
                                // EventData holds the whole result collection, not a single
                                // object.
                                context.Variables.Add("EventData", result);
                            }
                        }
                    }
                    catch // Keep the raw value in the EventData object
                    {
                        // Any failure during parsing or conversion leaves EventData as the raw
                        // body string.
                        context.Variables.Add("EventData", body.Value);
                    }
                }
            }
            
            AbstractEndpoint locatedEndpoint = null;
            
            // The lookup uses the session and page, so page-scoped endpoints are found as well.
            // EventId takes the request's endpoint id, not the generated name used for inline
            // content.
            if (!string.IsNullOrEmpty(endpointId))
            {
                using (var locateProfiler = MiniProfiler.Current.Step("DashboardService.LocateEndpoint"))
                {
                    locatedEndpoint = _endpointService.Get(endpointId, request.SessionId, request.PageId);
                    
                    if (locatedEndpoint == null)
                    {
                        return new DashboardExecuteEndpointResponse()
                        {
                            Type = ExecutionResultType.EndpointNotFound
                        };
                    }
                    
                    context.SessionId = request.SessionId;
                    context.PageId = request.PageId;
                    context.Variables.Add("EventId", request.EndpointId);
                    context.Variables.Add("PageId", request.PageId);
                }
            }
            
            // An empty endpoint id also ends here as EndpointNotFound.
            if (locatedEndpoint == null)
            {
                return new DashboardExecuteEndpointResponse()
                {
                    Type = ExecutionResultType.EndpointNotFound
                };
            }

            // ToArray always gives an array, so the null-conditional in the role check below
            // always yields true or false.
            context.Roles = request.Roles.ToArray();
            
            using (var validateRoles = MiniProfiler.Current.Step("DashboardService.ValidateRoles"))
            {
                // Roles are enforced only when the endpoint lists at least one non-empty role, and
                // they are compared ignoring case. Caller roles ["Admin"] against endpoint roles
                // ["admin","ops"] share "admin" and pass, while ["User"] shares none and returns
                // NotAuthorized.
                if (locatedEndpoint.Role != null && locatedEndpoint.Role.Any(m => !string.IsNullOrEmpty(m)) && context.Roles?.Select(m => m.ToLower()).Intersect(locatedEndpoint.Role.Select(m => m.ToLower())).Any() == false)
                {
                    return new DashboardExecuteEndpointResponse()
                    { 
                        Type = ExecutionResultType.NotAuthorized
                    };
                }
            }

            try
            {
                var sw = new Stopwatch();
                sw.Start();
                
                var nonTerminatingErrors = new List<string>();

                // The execution service adds messages of non-terminating errors to the list while
                // the endpoint runs.
                var results = await _executionService.ExecuteEndpoint(context, locatedEndpoint, nonTerminatingErrors);
                
                // The moving average receives the elapsed milliseconds only when execution did not
                // throw.
                locatedEndpoint.AverageExecutionTime = locatedEndpoint.MovingAverage.NextValue( sw.ElapsedMilliseconds);
                
                using (var prepareResult = MiniProfiler.Current.Step("DashboardService.PrepareResponse"))
                {
                    // When the first output object is a string, it is returned as-is and the
                    // remaining output is ignored.
                    var firstResult = results.FirstOrDefault()?.BaseObject as string;

                    if (firstResult == null)
                    {
                        var objects = results.Where(m => m != null).Select(m => m.BaseObject).ToList();
                        // A single object whose text parses as bool is sent as JSON true or false.
                        // For example, $true gives "True", which TryParse turns into true and the
                        // serializer writes as true.
                        if (objects.Count == 1 && bool.TryParse(objects[0].ToString(), out var boolResult))
                        {
                            firstResult = JsonConvert.SerializeObject(boolResult, Formatting.None, new JsonSerializerSettings()
                            {
                                ContractResolver = new CustomContractResolver(),
                                NullValueHandling = NullValueHandling.Ignore,
                                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                            });
                        }
                        else
                        {
                            // The check looks only at the first result's type names. The exception
                            // it throws is caught below and returned as a TerminatingError.
                            if (results.FirstOrDefault() is { } firstObject && firstObject.TypeNames.Any(m => _blacklistTypes.Contains(m)))
                            {
                                throw new Exception("Serializing this type is not supported. Use Select-Object to limit the properties returned.");
                            }

                            // All non-null base objects are serialized as one JSON array, skipping
                            // null values and reference loops.
                            firstResult = JsonConvert.SerializeObject(objects, Formatting.None, new JsonSerializerSettings()
                            {
                                ContractResolver = new CustomContractResolver(),
                                NullValueHandling = NullValueHandling.Ignore,
                                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                            });
                        }
                    }

                    var result = new DashboardExecuteEndpointResponse()
                    {
                        Data = firstResult,
                        Type = ExecutionResultType.Success
                    };
                    
                    // Each non-terminating error is both logged and returned with the otherwise
                    // successful result.
                    foreach (var error in nonTerminatingErrors)
                    {
                        await _client.LogError(error);
                        result.NonTerminatingErrors.Add(error);
                    }
                    
                    return result;
                }
            }
            catch (Exception ex)
            {
                // Any exception from execution or serialization becomes a TerminatingError that
                // carries the message and stack trace.
                return new DashboardExecuteEndpointResponse()
                {
                    ExtendedErrorMessage = ex.Message,
                    ExtendedErrorStackTrace = ex.StackTrace,
                    Type = ExecutionResultType.TerminatingError
                };
            }
            finally
            {
                // remove the endpoint we registered
                if (!string.IsNullOrEmpty(request.Content))
                {
                    using(var unregister = MiniProfiler.Current.Step("DashboardService.UnregisterEndpoint"))
                    {
                        _endpointService.Unregister(endpointId, null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Looks the file name up through the AssetService singleton and returns an empty string
        /// when nothing is found.
        /// </summary>
        public async ValueTask<StringRequest> FindAsset(StringRequest message)
        {
            await Task.CompletedTask;
            var filename = message.Value;
            var content = AssetService.Instance.FindAsset(filename);

            if (string.IsNullOrEmpty(content))
            {
                return string.Empty;
            }

            return content;
        }

        /// <summary>
        /// Asks the endpoint service's session manager whether a session with the given id is
        /// known.
        /// </summary>
        public async ValueTask<BoolRequest> SessionExists(StringRequest id)
        {
            await Task.CompletedTask;
            return _endpointService.SessionManager.SessionExists(id.Value);
        }
        
        /// <summary>
        /// Collects each global endpoint and each session with its user, last touch time, endpoints
        /// and page keys. Average times are truncated to whole milliseconds, and memory is this
        /// process's working set in bytes.
        /// </summary>
        public async ValueTask<DashboardDiagnostics> GetDiagnostics()
        {
            await Task.CompletedTask;
            
            var diagnostics = new DashboardDiagnostics();
            
            foreach (var endpoint in _endpointService.Endpoints.Values)
            {
                diagnostics.Endpoints.Add(new DashboardEndpoint()
                {
                    Id = endpoint.Name,
                    AverageExecutionTime = (int)endpoint.AverageExecutionTime
                });
            }

            foreach (var session in _endpointService.SessionManager.Sessions.Values)
            {
                var dashboardSession = new PowerShellUniversal.Session();
                
                dashboardSession.Id = session.Id;
                // The user name is left unset when the session has no named identity.
                if (!string.IsNullOrEmpty(session.ClaimsPrincipal?.Identity?.Name))
                {
                    dashboardSession.UserName = session.ClaimsPrincipal?.Identity?.Name;
                }
                dashboardSession.LastTouched = session.LastTouched;
                
                foreach (var endpoint in session.GetEndpoints())
                {
                    dashboardSession.Endpoints.Add(new DashboardEndpoint()
                    {
                        Id = endpoint.Name,
                        AverageExecutionTime = (int)endpoint.AverageExecutionTime
                    });
                }

                diagnostics.Sessions.Add(dashboardSession);

                foreach (var page in session.Pages.Keys )
                {
                    dashboardSession.Pages.Add(page);
                }
            }

            diagnostics.Memory = Process.GetCurrentProcess().WorkingSet64;

            return diagnostics;
        }

        public async ValueTask<List<ChildRunspace>> GetRunspaces()
        {
            await Task.CompletedTask;

            // Delegates to RunspaceTools.GetRunspaces.
            return RunspaceTools.GetRunspaces();
        }

        public async ValueTask<List<ChildProcessAssembly>> GetAssemblies()
        {
            await Task.CompletedTask;

            // Reports the name, version and file location of each assembly loaded in the current
            // application domain.
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => new ChildProcessAssembly()
            {
                Name = a.GetName().Name,
                Version = a.GetName().Version.ToString(),
                Path = a.Location
            }).ToList();
        }

        /// <summary>
        /// Always throws NotSupportedException.
        /// </summary>
        public void Restart()
        {
            throw new NotSupportedException();
        }

        public async ValueTask ResetRunspacePool()
        {
            await Task.CompletedTask;
            // Does nothing when no execution service exists yet.
            _executionService?.ResetRunspacePool();
        }

        public async ValueTask RegisterEndpoint(RegisterEndpoint request)
        {
            // Forwards the registration to the execution service.
            await _executionService.RegisterEndpoint(request);
        }
    }
}
