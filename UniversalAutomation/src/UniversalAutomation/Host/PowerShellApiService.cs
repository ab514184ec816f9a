/*
 * Runs PowerShell scripts for HTTP API endpoints and turns their output into ApiResponse objects.
 * SetEnvironment must run before ExecuteRequest or ResetRunspacePool, because it creates both
 * runspace factories: one whose session state runs pipelines on the calling thread, used for the
 * startup script and for endpoints without a positive timeout, and one with default threading,
 * used for timed endpoints. AddApi parses each endpoint once into an InternalEndpoint and stores
 * it in a concurrent dictionary keyed by id. ExecuteRequest looks up that entry, parses a JSON
 * body into a hashtable, sets request data as variables, runs the script block, and serializes any
 * output that is neither a plain string nor an ApiResponse with ConvertTo-Json.
 */
using PowerShellUniversal;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Language;
using System.Management.Automation.Runspaces;
using System.Runtime.InteropServices;
using System.Text;
using StackExchange.Profiling;
using UniversalDashboard.Services;

namespace UniversalAutomation.Host
{
    public class PowerShellApiService
    {
        /// <summary>
        /// Both factories stay null until the first SetEnvironment call.
        /// </summary>
        private IUDRunspaceFactory _runspaceFactory;
        private IUDRunspaceFactory _runspaceFactoryAsync;
        private readonly IClient _universalClient;

        /// <summary>
        /// Kept so RunStartupScript can read the startup script from the latest configuration.
        /// </summary>
        private EnvironmentConfig _environment;

        public PowerShellApiService(IClient universalClient)
        {
            this._universalClient = universalClient;
        }


        /// <summary>
        /// Never throws: returns an empty string on success and the exception message on failure.
        /// The config is stored before the session states are built, so a failed call still
        /// replaces the stored environment. The first call creates the factories, later calls
        /// update them in place, and the startup script runs again after each update.
        /// </summary>
        public string SetEnvironment(EnvironmentConfig environmentConfig)
        {
            try
            {
                var executionEnvironment = environmentConfig.Environment;
                this._environment = environmentConfig;
                var sessionState = EnvironmentConfigService.CreateSessionState(environmentConfig);
                // Makes pipelines from this factory run on the thread that calls Invoke; the
                // second session state keeps default threading for BeginInvoke.
                sessionState.ThreadOptions = PSThreadOptions.UseCurrentThread;

                // A separate session state is created so each factory owns its own instance.
                var nonThread = EnvironmentConfigService.CreateSessionState(environmentConfig);

                if (this._runspaceFactory == null)
                {
                    this._runspaceFactory = new UDRunspaceFactory(sessionState, _universalClient, executionEnvironment);
                    _runspaceFactoryAsync = new UDRunspaceFactory(nonThread, _universalClient, executionEnvironment);
                }
                else
                {
                    this._runspaceFactory.UpdateSessionState(sessionState);
                    this._runspaceFactoryAsync.UpdateSessionState(nonThread);
                }

                this.RunStartupScript();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

            return string.Empty;
        }

        /// <summary>
        /// Keyed by endpoint id; being concurrent allows endpoints to be added and removed while
        /// requests run.
        /// </summary>
        private ConcurrentDictionary<long, InternalEndpoint> _endpoints = new ConcurrentDictionary<long, InternalEndpoint>();

        private void RunStartupScript()
        {
            // Runs only when IsNotNullOrEmpty holds for the configured startup script.
            if (this._environment.Environment.ProcessStartupScript.IsNotNullOrEmpty())
            {
                using (var pipe = PowerShell.Create())
                {
                    using (var runspaceReference = this._runspaceFactory.GetRunspace())
                    {
                        runspaceReference.SetRunspace(pipe);

                        pipe.AddScript(this._environment.Environment.ProcessStartupScript);

                        try
                        {
                            // Failures are only logged, never returned: error records go into one
                            // Error log entry, each followed by its script stack trace, and
                            // exceptions are logged by message.
                            pipe.Invoke();

                            if (pipe.HadErrors)
                            {

                                var sb = new StringBuilder();
                                foreach (var error in pipe.Streams.Error)
                                {
                                    sb.AppendLine(error.ToString());
                                    sb.AppendLine(error.ScriptStackTrace);
                                }

                                _universalClient.Log(new AgentLogMessage() { Level = AgentLogLevel.Error, Message = sb.ToString(), Scope = "User", Feature = "Api" });
                            }
                        }
                        catch (Exception ex)
                        {
                            _universalClient.Log(new AgentLogMessage() { Level = AgentLogLevel.Error, Message = ex.Message, Scope = "User", Feature = "Api" });
                        }
                    }
                }
            }
        }

        public ApiResponse ExecuteRequest(ApiRequest request)
        {
            // An unknown id returns a default ApiResponse without touching a runspace.
            if (!this._endpoints.TryGetValue(request.Id, out var endpoint))
            {
                return new ApiResponse();
            }

            // For example, request id 42 gives "endpoint:42", which the script sees as
            // $PSUTraceId.
            var traceId = $"endpoint:{request.Id}";

            try
            {
                var scriptBlock = endpoint.ScriptBlock;
                Hashtable bodyHash = null;
                KeyValue bodyParam = null;

                // Matches by prefix, so "application/json; charset=utf-8" is parsed too; a null
                // ContentType throws here and ends in the outer catch as a 400.
                if (request.ContentType.StartsWith("application/json"))
                {
                    try
                    {
                        using (MiniProfiler.Current.Step("ApiService.ParseBody"))
                        {
                            // The raw body is read from the request variables under the exact key
                            // "Body"; if there is none, bodyHash stays null.
                            bodyParam = request.Variables.FirstOrDefault(m => m.Key == "Body");


                            if (bodyParam != null)
                            {
                                using (PowerShell powerShell = PowerShell.Create())
                                {
                                    powerShell.AddCommand("ConvertFrom-Json")
                                        .AddParameter("InputObject", bodyParam.Value);

                                    // ConvertFrom-Json on .NET Framework has no -AsHashtable, so
                                    // only the top-level properties are copied. With
                                    // {"a":1,"b":{"c":2}}, b stays a PSCustomObject, while the
                                    // other branch gives nested hashtables.
                                    if (RuntimeInformation.FrameworkDescription.StartsWith(".NET Framework"))
                                    {
                                        var body = powerShell.Invoke().FirstOrDefault();

                                        bodyHash = new Hashtable();

                                        if (body != null)
                                        {
                                            foreach (var prop in body.Properties)
                                            {
                                                bodyHash.Add(prop.Name, prop.Value);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        powerShell.AddParameter("AsHashtable");
                                        bodyHash = powerShell.Invoke<Hashtable>().FirstOrDefault();
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A parse failure returns 400 before any runspace is taken.
                        return new ApiResponse() { StatusCode = 400, Body = "Invalid JSON body specified. " + ex.Message };
                    }
                }

                void log(AgentLogLevel level, string message)
                {
                    // Each log entry carries the endpoint id as its Resource, so output can be
                    // traced back to its endpoint.
                    _universalClient.Log(new AgentLogMessage() { Level = level, Message = message, Resource = endpoint.Id.ToString(), Scope = "User", Feature = "Api" });
                };

                using (PowerShell ps = PowerShell.Create())
                {
                    // A positive Timeout uses the factory without UseCurrentThread, so BeginInvoke
                    // can run on another thread while this thread waits.
                    using (var runspaceReference = endpoint.Timeout > 0 ? this._runspaceFactoryAsync.GetRunspace() : this._runspaceFactory.GetRunspace())
                    {
                        runspaceReference.SetRunspace(ps);

                        if (bodyHash == null)
                        {
                            // BodyHash is never null, so the "@BodyHash" splat below always has a
                            // hashtable.
                            bodyHash = new Hashtable();
                        }

                        this.SetVariable(ps, "BodyHash", bodyHash);
                        if (bodyParam != null)
                        {
                            this.SetVariable(ps, "Body", bodyParam.Value);
                        }

                        // Allow switch params to be passed in as string true/false
                        if (!endpoint.HasParamBlock)
                        {
                            // Without a param block, each request parameter becomes a variable of
                            // the same name and nothing is splatted.
                            foreach (var param in request.Parameters)
                            {
                                this.SetVariable(ps, param.Key, param.Value);
                            }
                        }
                        else
                        {
                            if (!endpoint.HasIdentityInParamBlock)
                            {
                                // Each of the three reserved names is matched case-insensitively.
                                // If the script does not declare it, only the first match is
                                // removed from request.Parameters and set as a variable, which
                                // keeps it out of BodyHash and so out of the splat.
                                var parameter = request.Parameters.FirstOrDefault(m => m.Key.Equals("identity", StringComparison.OrdinalIgnoreCase));
                                if (parameter != null)
                                {
                                    request.Parameters.Remove(parameter);
                                    this.SetVariable(ps, "Identity", parameter.Value);
                                }
                            }

                            if (!endpoint.HasUserInParamBlock)
                            {
                                var parameter = request.Parameters.FirstOrDefault(m => m.Key.Equals("username", StringComparison.OrdinalIgnoreCase));
                                if (parameter != null)
                                {
                                    request.Parameters.Remove(parameter);
                                    this.SetVariable(ps, "Username", parameter.Value);
                                }
                            }

                            if (!endpoint.HasAppTokenInParamBlock)
                            {
                                var parameter = request.Parameters.
                                    FirstOrDefault(m => m.Key.Equals("apptoken", StringComparison.OrdinalIgnoreCase));

                                if (parameter != null)
                                {
                                    request.Parameters.Remove(parameter);
                                    this.SetVariable(ps, "apptoken", parameter.Value);
                                }
                            }

                            // Remaining parameters are written into BodyHash and overwrite any
                            // JSON body key with the same name. The type lookup lowercases the key
                            // to match ParameterTypes. For param([switch]$Force), "?Force=true"
                            // stores $true under "Force"; a value bool.Parse rejects, such as
                            // "yes", throws and becomes a 400.
                            foreach (var param in request.Parameters)
                            {
                                var pKey = param.Key.ToLower();

                                if (endpoint.ParameterTypes.ContainsKey(pKey))
                                {
                                    if (endpoint.ParameterTypes[pKey] == typeof(bool) || endpoint.ParameterTypes[pKey] == typeof(SwitchParameter))
                                    {
                                        bodyHash[param.Key] = bool.Parse(param.Value);
                                    }
                                    else
                                    {
                                        bodyHash[param.Key] = param.Value;
                                    }
                                }
                                else
                                {
                                    bodyHash[param.Key] = param.Value;
                                }
                            }
                        }

                        // Request variables are set after the values above, so they can replace
                        // Body or Identity, and the fixed variables set further down replace them
                        // in turn.
                        foreach (var variable in request.Variables)
                        {
                            this.SetVariable(ps, variable.Key, variable.Value);
                        }

                        var headersDictionary = new Dictionary<string, string>();

                        foreach (var header in request.Headers)
                        {
                            // Dictionary.Add throws on a duplicate key, which the outer catch
                            // turns into a 400.
                            headersDictionary.Add(header.Key, header.Value);
                        }

                        var cookies = new Dictionary<string, string>();
                        foreach (var cookie in request.Cookies)
                        {
                            cookies.Add(cookie.Key, cookie.Value);
                        }

                        if (!string.IsNullOrEmpty(request.ClaimsPrincipal))
                        {
                            this.SetVariable(ps, "ClaimsPrincipal", request.ClaimsPrincipal);
                        }

                        this.SetVariable(ps, "UniversalClient", this._universalClient);
                        this.SetVariable(ps, "ResourceClient", new GrpcResourceClient(this._universalClient));

                        this.SetVariable(ps, "Data", request.Data);
                        // Only "%20" is decoded, and request.Url itself is changed; other escapes
                        // stay as they are.
                        request.Url = request.Url.Replace("%20", " ");
                        this.SetVariable(ps, "Url", request.Url);
                        this.SetVariable(ps, "Method", request.Method);
                        this.SetVariable(ps, "Headers", headersDictionary);
                        this.SetVariable(ps, "Cookies", cookies);
                        this.SetVariable(ps, "PSUTraceId", traceId);
                        this.SetVariable(ps, "Roles", request.Roles);

                        // Run the script as a scriptblock to allow param blocks at the top of the 
                        // script and avoid scoping issues
                        this.SetVariable(ps, "PSUSB", scriptBlock);

                        // "&" runs the script block in a child scope. With a param block the
                        // statement becomes "& $PSUSB @BodyHash", which passes each hashtable key
                        // as a named parameter.
                        var script = "& $PSUSB";

                        // Need to pass the hashtable even if the user specified parameters. 
                        // Some defaults will work better with a hashtable than parameters

                        if (endpoint.HasParamBlock)
                        {
                            script += " @BodyHash";
                        }

                        // AddStatement keeps the script separate from any Set-Variable statements
                        // queued before it when a pool is used.
                        ps.AddStatement().AddScript(script);

                        // Each record is logged as soon as it arrives; Information maps to Debug
                        // level, and both Verbose and Debug map to Verbose.
                        ps.Streams.Information.DataAdded += (object t, DataAddedEventArgs e) => log(AgentLogLevel.Debug, ps.Streams.Information[e.Index].ToString());
                        ps.Streams.Error.DataAdded += (object t, DataAddedEventArgs e) => log(AgentLogLevel.Error, ps.Streams.Error[e.Index].ToString());
                        ps.Streams.Warning.DataAdded += (object t, DataAddedEventArgs e) => log(AgentLogLevel.Warning, ps.Streams.Warning[e.Index].ToString());
                        ps.Streams.Verbose.DataAdded += (object t, DataAddedEventArgs e) => log(AgentLogLevel.Verbose, ps.Streams.Verbose[e.Index].ToString());
                        ps.Streams.Debug.DataAdded += (object t, DataAddedEventArgs e) => log(AgentLogLevel.Verbose, ps.Streams.Debug[e.Index].ToString());

                        IEnumerable<PSObject> results = null;

                        bool timedOut = false;

                        // Timeout is in seconds: 0 blocks in Invoke with no limit, and 30 waits up
                        // to 30000 ms.
                        if (endpoint.Timeout == 0)
                        {
                            using (MiniProfiler.Current.Step("ApiService.Invoke"))
                            {
                                results = ps.Invoke();
                            }
                        }
                        else
                        {
                            using (MiniProfiler.Current.Step("ApiService.BeginInvoke"))
                            {
                                IAsyncResult ar = ps.BeginInvoke();
                                if (!ar.AsyncWaitHandle.WaitOne(endpoint.Timeout * 1000))
                                {
                                    timedOut = true;

                                    try
                                    {
                                        // Stop failures are ignored; the timeout result is still
                                        // reported.
                                        ps.Stop();
                                    }
                                    catch
                                    {

                                    }
                                }

                                try
                                {
                                    // An EndInvoke exception is ignored only after a timeout;
                                    // otherwise it reaches the outer catch as a 400.
                                    results = ps.EndInvoke(ar);
                                }
                                catch when (timedOut)
                                {

                                }
                            }
                        }

                        if (timedOut)
                        {
                            // A timeout returns 408 with no body, whatever output was produced.
                            return new ApiResponse() { StatusCode = 408 };
                        }

                        // Handle common case where Write-Error is used
                        if (request.ErrorAction == (int)ActionPreference.Stop && ps.HadErrors)
                        {
                            // Errors change the response only when the request's ErrorAction
                            // equals the Stop value; otherwise output is returned even when errors
                            // were written.
                            var errors = new StringBuilder();
                            foreach (var error in ps.Streams.Error)
                            {
                                errors.AppendLine(error.ToString());
                                errors.AppendLine(error.ScriptStackTrace);
                            }
                            return new ApiResponse { Body = errors.ToString(), StatusCode = 400, ContentType = "application/json" };
                        }

                        if (results.Count() == 1 && results.ElementAt(0) == null)
                        {
                            // A single null output gives 200 with no body.
                            return new ApiResponse { StatusCode = 200, ContentType = "application/json" };
                        }

                        if (results.Count() == 1)
                        {
                            if (results.ElementAt(0).BaseObject is string strValue)
                            {
                                // A lone string is sent as is, not JSON-encoded, so "hello" goes
                                // out without quotes.
                                return new ApiResponse() { Body = strValue, StatusCode = 200, ContentType = "application/json" };
                            }
                        }

                        if (results.Any())
                        {
                            // If the user has created an ApiResponse object, return it as is.
                            if (results.ElementAt(0).BaseObject is ApiResponse apiResponse)
                            {
                                // Only the first output item is checked; any other items are
                                // dropped.
                                return apiResponse;
                            }
                        }


                        // If the result cannot be serialized, or there is nothing in the output stream just return the string
                        var returnCode = 200;

                        var str = string.Empty;

                        using (PowerShell powerShell = PowerShell.Create())
                        {
                            // Serialization uses the same runspace reference. With -Compress,
                            // outputs 1 and 2 become "[1,2]".
                            runspaceReference.SetRunspace(powerShell);

                            powerShell.AddCommand("ConvertTo-Json")
                                .AddParameter("InputObject", results)
                                .AddParameter("Depth", 5)
                                .AddParameter("Compress");

                            var asyncResult = powerShell.BeginInvoke();
                            // ConvertTo-Json gets 5 seconds; after that the body is the message
                            // below and the status is 408.
                            if (!asyncResult.AsyncWaitHandle.WaitOne(5000))
                            {
                                str = "Timed out while attempting to serialize to JSON. Certain object structures (like exceptions) cause ConvertTo-Json to never return and consume large amounts of memory. Consider returning a subset of the object or using the -Depth parameter on ConvertTo-Json.";
                                returnCode = 408;

                                try
                                {
                                    powerShell.Stop();
                                }
                                catch
                                {

                                }
                            }

                            try
                            {
                                // After a timeout and Stop, EndInvoke may throw; the empty catch
                                // then keeps the timeout message in str.
                                var json = (powerShell.EndInvoke(asyncResult).FirstOrDefault() ?? string.Empty);

                                if (json != null)
                                {
                                    str = json.BaseObject.ToString();
                                }
                            }
                            catch
                            {

                            }
                        }

                        return new ApiResponse { Body = str, StatusCode = returnCode, ContentType = "application/json" };
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception not handled above, including ones from runspace setup or parameter
                // conversion, becomes a 400 with the message as body.
                return new ApiResponse() { Body = ex.Message, StatusCode = 400, ContentType = "application/json" };
            }
        }

        private void SetVariable(PowerShell powerShell, string name, object value)
        {
            // When running in a runspace pool set-variable will not work.
            if (powerShell.RunspacePool != null)
            {
                // Each call queues its own statement, and they run in order when the pipeline is
                // invoked, so the last value set for a name wins.
                powerShell.AddStatement().AddCommand("Set-Variable", true).AddParameter("Name", name).AddParameter("Value", value);
            }
            else
            {
                try
                {
                    // Takes effect immediately in the runspace's session state; failures are
                    // swallowed, so the variable is simply missing.
                    powerShell.Runspace.SessionStateProxy.SetVariable(name, value);
                }
                catch
                {

                }
            }
        }

        public void AddApi(Endpoint endpoint)
        {
            if (endpoint.FullPath != null)
            {
                // When FullPath is set, the file contents replace any inline script, and a missing
                // file throws from AddApi.
                endpoint.ScriptBlock = File.ReadAllText(endpoint.FullPath);
            }

            if (endpoint.ScriptBlock == null)
            {
                endpoint.ScriptBlock = string.Empty;
            }

            // TryAdd keeps an existing entry with the same id, so an endpoint must be removed with
            // DeleteApi before it can be replaced. A script that fails to parse throws from the
            // InternalEndpoint constructor, so nothing is added.
            this._endpoints.TryAdd(endpoint.Id, new InternalEndpoint(endpoint.Id, endpoint));
        }

        public void DeleteApi(Endpoint endpoint)
        {
            // Removing an id that is not registered does nothing.
            this._endpoints.TryRemove(endpoint.Id, out _);
        }

        public void ResetRunspacePool()
        {
            // Needs SetEnvironment to have created the factories first; both pools are reset.
            this._runspaceFactory.ResetPool();
            this._runspaceFactoryAsync.ResetPool();
        }
    }

    public class InternalEndpoint
    {
        /// <summary>
        /// Copies the endpoint's values at registration and parses the script once, so later
        /// changes to the Endpoint object are not seen.
        /// </summary>
        public InternalEndpoint(long id, Endpoint api)
        {
            this.Id = id;
            this.Script = api.ScriptBlock;
            this.Timeout = api.Timeout;
            this.PersistentLog = api.PersistentLog;
            this.ParameterTypes = new Dictionary<string, System.Type>();
            this.ScriptBlock = ScriptBlock.Create(this.Script);

            if (this.ScriptBlock.Ast is ScriptBlockAst ast)
            {
                this.HasParamBlock = ast.ParamBlock != null;
                if (this.HasParamBlock)
                {
                    // These flags tell ExecuteRequest whether identity, username and apptoken
                    // belong to the script's own parameters or should be set as separate
                    // variables.
                    this.HasAppTokenInParamBlock = ast.ParamBlock.Parameters.Any(m => m.Name.VariablePath.UserPath.Equals("apptoken", StringComparison.OrdinalIgnoreCase));
                    this.HasIdentityInParamBlock = ast.ParamBlock.Parameters.Any(m => m.Name.VariablePath.UserPath.Equals("identity", StringComparison.OrdinalIgnoreCase));
                    this.HasUserInParamBlock = ast.ParamBlock.Parameters.Any(m => m.Name.VariablePath.UserPath.Equals("username", StringComparison.OrdinalIgnoreCase));

                    foreach (var param in ast.ParamBlock.Parameters)
                    {
                        // Keys are lowercased names; StaticType is SwitchParameter for [switch]$x
                        // and object for an untyped parameter.
                        this.ParameterTypes.Add(param.Name.VariablePath.UserPath.ToLower(), param.StaticType);
                    }
                }
            }
        }

        public long Id { get; set; }
        public bool PersistentLog { get; set; }
        public string Script { get; set; }
        public ScriptBlock ScriptBlock { get; set; }
        public bool HasParamBlock { get; set; }
        public bool HasIdentityInParamBlock { get; set; }
        public bool HasAppTokenInParamBlock { get; set; }
        public bool HasUserInParamBlock { get; set; }
        public int Timeout { get; set; }
        public Dictionary<string, System.Type> ParameterTypes { get; set; }
    }
}
