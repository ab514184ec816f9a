/*
 * Runs user-supplied PowerShell scripts to authenticate and authorize requests. Each call creates
 * a runspace from the InitialSessionState built by the constructor, queues Set-Variable statements
 * that hand request data and the universal client to the script, and runs them together with the
 * script in one Invoke. Records on the information, error, warning, verbose and debug streams are
 * sent to the universal client's Log as they arrive. AuthenticateAsync maps the script's
 * AuthenticationResult onto an AuthenticateResponse; AuthorizeAsync runs one script per role and
 * collects the roles whose script returned true.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Security;
using System.Threading.Tasks;
using Grpc.Core;
using PowerShellUniversal;
using Serilog;
using StackExchange.Profiling;

namespace Security {

    public class SecurityProcessor {

        private readonly EnvironmentConfig _environment;
        private readonly IClient _universalClient;
        private readonly InitialSessionState _initialSessionState;

        public SecurityProcessor(EnvironmentConfig environment, IClient client)
        {
            _environment = environment;
            _universalClient = client;
            _initialSessionState = UniversalAutomation.Host.EnvironmentConfigService.CreateSessionState(_environment);
        }

        /// <summary>
        /// Leaves every field unset; both processing methods read the fields set by the other
        /// constructor.
        /// </summary>
        public SecurityProcessor()
        {
        }

        /// <summary>
        /// The whole body sits in a try, so script errors and exceptions come back inside the
        /// returned response rather than as a thrown exception.
        /// </summary>
        public async ValueTask<AuthenticateResponse> AuthenticateAsync(AuthenticateRequest request)
        {
            
            try {
                 // This await completes at once, so the method runs synchronously on the caller's
                 // thread.
                 await System.Threading.Tasks.Task.CompletedTask;
                var secureString = new SecureString();

                foreach (var c in request.Password)
                {
                    secureString.AppendChar(c);
                }

                var credential = new PSCredential(request.UserName, secureString);

                AuthenticationResult result = new AuthenticationResult();

                // A new runspace for each request, disposed when the block ends, so nothing a
                // script defines carries over to the next login.
                using(var runspace = RunspaceFactory.CreateRunspace(_initialSessionState)) {
                    try {
                        runspace.Open();
                        using(var powerShell = System.Management.Automation.PowerShell.Create()) {
                            powerShell.Runspace = runspace;

                            foreach(var variable in request.Variables) {
                                SetVariable(powerShell, variable.Name, variable.Value);
                            }

                            // Dictionary.Add throws on a repeated key with the default
                            // case-sensitive comparer, so "Accept" and "accept" are kept as two
                            // entries while an exact duplicate ends in the catch below as a failed
                            // result.
                            Dictionary<string, string> headers = new Dictionary<string, string>();
                            foreach(var header in request.Headers) {
                                headers.Add(header.Key, header.Value);
                            }

                            Dictionary<string, string> cookies = new Dictionary<string, string>();
                            foreach(var cookie in request.Cookies) {
                                cookies.Add(cookie.Key, cookie.Value);
                            }
                            
                            // Queued ahead of the script, these give it $Headers, $Cookies,
                            // $UniversalClient and $ResourceClient; Set-Variable writes no output,
                            // so they add nothing to the results read after Invoke.
                            SetVariable(powerShell, "Headers", headers);
                            SetVariable(powerShell, "Cookies", cookies);
                            SetVariable(powerShell, "UniversalClient", _universalClient);
                            SetVariable(powerShell, "ResourceClient", new GrpcResourceClient(_universalClient));

                            // Every sent message carries the same resource, scope and feature
                            // whatever stream it came from; only level and text vary.
                            var log = new Action<AgentLogLevel, string>((level, message) => {
                                _universalClient.Log(new AgentLogMessage() {
                                    Level = level,
                                    Message = message,
                                    Resource = "authentication.ps1",
                                    Scope = "User",
                                    Feature = "Security"
                                });
                            });

                            // DataAdded fires as each record is written during Invoke, and e.Index
                            // points at that new record, so log lines go out while the script is
                            // still running.
                            powerShell.Streams.Information.DataAdded += (t, e) => {
                                log(AgentLogLevel.Information, powerShell.Streams.Information[e.Index].ToString());
                            };

                            powerShell.Streams.Error.DataAdded += (t, e) => {
                                    log(AgentLogLevel.Error, powerShell.Streams.Error[e.Index].ToString());
                            };

                            powerShell.Streams.Warning.DataAdded += (t, e) => {
                                log(AgentLogLevel.Warning, powerShell.Streams.Warning[e.Index].ToString());
                            };

                            powerShell.Streams.Verbose.DataAdded += (t, e) => {
                                log(AgentLogLevel.Verbose, powerShell.Streams.Verbose[e.Index].ToString());
                            };

                            powerShell.Streams.Debug.DataAdded += (t, e) => {
                                log(AgentLogLevel.Verbose, powerShell.Streams.Debug[e.Index].ToString());
                            };

                            // AddStatement keeps the script from being piped the output of the
                            // last Set-Variable; the credential is bound to a parameter named
                            // Credential.
                            powerShell
                                .AddStatement()
                                .AddScript(request.Script)
                                .AddParameter("Credential", credential);

                            // Only the first output object is kept; a script that writes nothing
                            // gives null.
                            result = powerShell.Invoke<AuthenticationResult>().FirstOrDefault();

                            // With errors but a result, the script's Success stands and error text
                            // is only added: a script that writes one error and returns Success =
                            // $true yields a successful response whose InternalErrorMessage holds
                            // that error and its stack trace.
                            if(powerShell.HadErrors) {
                                if(result == null) {
                                    result = new AuthenticationResult() {
                                        InternalErrorMessage = "Did not receive authentication result."
                                    };
                                }
                                // Each error adds a newline, its text, another newline and its
                                // script stack trace, in stream order.
                                foreach(var error in powerShell.Streams.Error) {
                                    result.InternalErrorMessage += Environment.NewLine + error.ToString() + Environment.NewLine + error.ScriptStackTrace;
                                }
                            }
                        }
                    } catch(Exception ex) {
                        // Covers failures opening the runspace, duplicate header or cookie keys
                        // and terminating script errors; the full exception text replaces any
                        // result.
                        result = new AuthenticationResult() {
                            Success = false,
                            InternalErrorMessage = ex.ToString()
                        };
                    }
                }

                // Reached only when the script produced no output and had no errors, since the
                // error branch and the catch both always set a result.
                if (result == null)
                {
                    return new AuthenticateResponse()
                    {
                        Success = false,
                        InternalErrorMessage =
                            "Authentication did not return a value. Make sure to return a value from New-AuthenticationResult"
                    };
                }


                var response = new AuthenticateResponse
                {
                    Success = result.Success
                };

                if (!string.IsNullOrEmpty(result.ErrorMessage))
                {
                    response.ErrorMessage = result.ErrorMessage;
                }

                if (!string.IsNullOrEmpty(result.InternalErrorMessage))
                {
                    response.InternalErrorMessage = result.InternalErrorMessage;
                }

                if (!string.IsNullOrEmpty(result.UserName))
                {
                    response.UserName = result.UserName;
                }

                if (result.Claims != null)
                {
                    // Claims travel as a JSON string built by Newtonsoft.Json.
                    response.Claims = Newtonsoft.Json.JsonConvert.SerializeObject(result.Claims);
                }

                return response;
            } catch(Exception ex) {
                return new AuthenticateResponse() { 
                    InternalErrorMessage = ex.Message
                };
            }
        }

        /// <summary>
        /// Nothing runs yet: each call appends a Set-Variable statement that executes, in the order
        /// added, at the next Invoke; the value goes in as an object, so dictionaries and clients
        /// reach the script as .NET objects rather than strings.
        /// </summary>
        private void SetVariable(System.Management.Automation.PowerShell powershell, string name, object value) {
            powershell.AddStatement()
                .AddCommand("Set-Variable")
                    .AddParameter("Name", name)
                    .AddParameter("Value", value);
        }

        /// <summary>
        /// Every role script gets its own PowerShell instance but all share one runspace; errors
        /// from any role are appended to InternalErrorMessage and the loop moves on, while
        /// exceptions in deserializing the principal or opening the runspace are not caught here
        /// and reach the caller.
        /// </summary>
        public async ValueTask<AuthorizationResponse> AuthorizeAsync(AuthorizationRequest request)
        {
            await System.Threading.Tasks.Task.CompletedTask;
            AuthorizationResponse response = new AuthorizationResponse();
            using(var step = MiniProfiler.Current.Step("CreateRunspace")) {
                using (var runspace = RunspaceFactory.CreateRunspace(_initialSessionState))
                {

                    // The principal arrives as JSON and is rebuilt once for all roles.
                    var user = Newtonsoft.Json.JsonConvert.DeserializeObject<ClaimsPrincipal>(request.ClaimsPrincipal);
                    
                    runspace.Open();

                    foreach (var authRole in request.Scripts)
                    {
                        // Reset for each role, and stays false when the script throws or writes
                        // nothing.
                        var invoked = false;
                        // Create PowerShell session
                        using (var powershell = System.Management.Automation.PowerShell.Create())
                        {
                            powershell.Runspace = runspace;

                            var log = new Action<AgentLogLevel, string>((level, message) => {
                                _universalClient.Log(new AgentLogMessage() {
                                    Level = level,
                                    Message = message,
                                    Resource = "roles.ps1",
                                    Scope = "User",
                                    Feature = "Security"
                                });
                            });

                            powershell.Streams.Information.DataAdded += (t, e) => {
                                log(AgentLogLevel.Information, powershell.Streams.Information[e.Index].ToString());
                            };

                            powershell.Streams.Error.DataAdded += (t, e) => {
                                    log(AgentLogLevel.Error, powershell.Streams.Error[e.Index].ToString());
                            };

                            powershell.Streams.Warning.DataAdded += (t, e) => {
                                log(AgentLogLevel.Warning, powershell.Streams.Warning[e.Index].ToString());
                            };

                            powershell.Streams.Verbose.DataAdded += (t, e) => {
                                log(AgentLogLevel.Verbose, powershell.Streams.Verbose[e.Index].ToString());
                            };

                            powershell.Streams.Debug.DataAdded += (t, e) => {
                                log(AgentLogLevel.Verbose, powershell.Streams.Debug[e.Index].ToString());
                            };

                            PSObject userInfo = null;

                            // Empty or missing UserInfo leaves $UserInfo null; otherwise the JSON
                            // is turned into a PSObject, again for every role, by an instance not
                            // given the shared runspace.
                            if(! string.IsNullOrEmpty(request.UserInfo)) {
                                using(var info = System.Management.Automation.PowerShell.Create()) {
                                    info
                                        .AddCommand("ConvertFrom-Json")
                                            .AddParameter("InputObject", request.UserInfo);

                                    userInfo = info.Invoke<PSObject>().FirstOrDefault();
                                }
                            }
                        
                            // Both variables are set again before each role's script, which
                            // receives the principal as -User and the parsed info as -UserInfo.
                            SetVariable(powershell, "UniversalClient", _universalClient);
                            SetVariable(powershell, "ResourceClient", new GrpcResourceClient(_universalClient));
                            powershell
                                .AddStatement()
                                .AddScript(authRole.Script)
                                .AddParameter("User", user)
                                .AddParameter("UserInfo", userInfo);

                            using (var policyStep = MiniProfiler.Current.Step("Invoke Policy"))
                            {

                                try
                                {
                                    // FirstOrDefault on no output gives false, so only a script
                                    // whose first output converts to true grants the role.
                                    invoked = powershell.Invoke<bool>().FirstOrDefault();
                                }
                                catch (Exception ex)
                                {
                                    // Appended, so the error text gathered from earlier roles stays.
                                    response.InternalErrorMessage += Environment.NewLine + ex.Message;
                                }
                            }

                            // Appended after any exception message; C# treats a null string as
                            // empty in concatenation, so a message that starts out null begins
                            // with a newline.
                            if (powershell.HadErrors)
                            {
                                foreach (var error in powershell.Streams.Error)
                                {
                                    response.InternalErrorMessage += Environment.NewLine + error.ToString() +
                                                                     Environment.NewLine + error.ScriptStackTrace;
                                }
                            }

                            // A role counts even when its script also wrote errors: with role A
                            // returning $true and role B throwing, ValidRoles is [A] and
                            // InternalErrorMessage carries B's error text.
                            if (invoked)
                            {
                                response.ValidRoles.Add(authRole.Name);
                            }
                        }
                    }

                
                }
            }

            return response;
        }
    }
}
