/*
 * Wraps a PowerShell script block as a dashboard endpoint and registers it, together with the
 * variables it needs, with an endpoint service found in the calling cmdlet's session. Registration
 * reads the session, page and dashboard ids from session variables. It scans the script block's
 * syntax tree for variable references and copies matching session values into Variables, so they
 * travel with the endpoint. When created inside another endpoint, it links itself as a child,
 * inherits the file and line offset, and extends the parent's stack trace. Equality and hashing go
 * by the script block text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Language;
using System.Runtime.Serialization;
using System.Web;
using Newtonsoft.Json;
using StackExchange.Profiling;
using UniversalDashboard.Utilities;

namespace UniversalDashboard.Models
{
    [DataContract]
    public class Endpoint : AbstractEndpoint
    {
        public Endpoint() { }
        /// <summary>
        /// Parsing from text leaves ScriptOffset and File at their defaults.
        /// </summary>
        public Endpoint(string scriptBlock)
        {
            this.ScriptBlock = ScriptBlock.Create(scriptBlock);
        }

        public Endpoint(ScriptBlock scriptBlock)
        {
            this.ScriptBlock = scriptBlock;
            this.ScriptOffset = scriptBlock.Ast.Extent.StartLineNumber - 1;
            // Only the file name is kept, and a block with no file gets an empty string.
            this.File = string.IsNullOrEmpty(scriptBlock.File) ? "" : Path.GetFileName(scriptBlock.File);
        }

        [DataMember(Order = 0)]
        public ScriptBlock ScriptBlock { get; set; }

        public override bool HasCallback => ScriptBlock != null;

        /// <summary>
        /// Registers this endpoint as a copy of another one. It starts from that endpoint's
        /// variables, stores its script block under _Endpoint, then overlays the hashtable, so
        /// hashtable entries win on name clashes. Unlike the main overload, it neither checks for
        /// an existing Name nor scans the syntax tree. The variables argument must not be null,
        /// since its keys are enumerated directly.
        /// </summary>
        public void Register(string id, PSCmdlet cmdlet, Endpoint endpoint, Hashtable variables)
        {
            this.Variables = new Dictionary<string, object>(endpoint.Variables);
            this.Name = id;
            this.Websocket = false;
            this.ScriptOffset = endpoint.ScriptOffset;
            this.SessionId = cmdlet.SessionState.PSVariable.Get(Constants.SessionId)?.Value as string;
            this.PageId = cmdlet.SessionState.PSVariable.Get(Constants.PageId)?.Value as string;
            this.Variables["_Endpoint"] = endpoint.ScriptBlock;
			
			var dashboardId = cmdlet.SessionState.PSVariable.Get("DashboardID");
			if (dashboardId != null)
			{
				// The DashboardID value must be a boxed long, because the unboxing cast throws for
				// any other type.
				DashboardId = (long)dashboardId.Value;
			}

            foreach (var key in variables.Keys)
            {
                this.Variables[key.ToString()] = variables[key];
            }

            if (cmdlet.SessionState.PSVariable.Get(Constants.EndpointService)?.Value is Interfaces.IEndpointService endpointService)
            {
                endpointService.Register(this);
            }
        }

        /// <summary>
        /// Each short overload forwards to the full one, leaving roles, values and the endpoint
        /// null and websocket false.
        /// </summary>
        public void Register(string id, PSCmdlet cmdlet)
        {
            Register(id, null, cmdlet, null, false, null);
        }

        public void Register(string id, PSCmdlet cmdlet, bool websocket)
        {
            Register(id, null, cmdlet, null, websocket, null);
        }

        public void Register(string id, PSCmdlet cmdlet, Hashtable values)
        {
            Register(id, null, cmdlet, values, false, null);
        }

        public void Register(string id, string[] role, PSCmdlet cmdlet)
        {
            Register(id, role, cmdlet, null, false, null);
        }

        public void Register(string id, string[] roles, PSCmdlet cmdlet, Hashtable values, bool websocket = false, Endpoint endpoint = null, bool staticEndpoint = false)
        {
            // A non-empty Name marks an endpoint that is already registered, so a repeat call only
            // writes a debug line.
            if (!string.IsNullOrEmpty(this.Name))
            {
                cmdlet.WriteDebug($"Endpoint already registered: {Name}");
                return;
            }

            // A static endpoint runs its script block right away and keeps the result as JSON,
            // before any other state is set.
            if (staticEndpoint)
            {
                var scriptValue = ScriptBlock.InvokeReturnAsIs();
                StaticValue = JsonConvert.SerializeObject(scriptValue, new JsonSerializerSettings()
                {
                    ContractResolver = new Utilities.CustomContractResolver()
                });
            }

            using (MiniProfiler.Current.Step("Endpoint.Register"))
            {
                this.Websocket = websocket;
                this.Name = id;
                this.Role = roles;
                // Variables is replaced, so anything gathered before this point is discarded.
                this.Variables = new Dictionary<string, object>();

                var endpointService = cmdlet.SessionState.PSVariable.Get(Constants.EndpointService)?.Value as Interfaces.IEndpointService;
                this.SessionId = cmdlet.SessionState.PSVariable.Get(Constants.SessionId)?.Value as string;
                this.PageId = cmdlet.SessionState.PSVariable.Get(Constants.PageId)?.Value as string;

				var dashboardId = cmdlet.SessionState.PSVariable.Get("DashboardID");
				if (dashboardId != null)
				{
					DashboardId = (long)dashboardId.Value;
				}

				var ast = ScriptBlock.Ast;

                // Any failure while gathering variables becomes only a warning, and the endpoint
                // is still handed to the service below with whatever was collected.
                try
                {
                    var variablesInScript = GetVariablesInAst(ast).ToList();

                    // Names from PostProcessVariables are captured even when the script never
                    // references them.
                    foreach(var postVar in PostProcessVariables)
                    {
                        variablesInScript.Add(postVar);
                    }

                    // Explicit values are added first, and the ContainsKey check further down
                    // means scanned session variables with the same name do not replace them.
                    if (values != null)
                    {
                        foreach (var key in values.Keys)
                        {
                            Variables.Add(key.ToString(), values[key]);
                        }
                    }

                    // A session variable named Endpoint marks registration from inside another
                    // endpoint.
                    var parentEndpoint = cmdlet.SessionState.PSVariable.Get("Endpoint")?.Value as Endpoint;
                    if (parentEndpoint != null)
                    {
						var arguments = cmdlet.SessionState.PSVariable.Get("args")?.Value as object[];

						// An endpoint named UDModal is never recorded as a child. Otherwise it is
						// added to an endpoint passed as the first argument, or else to the
						// parent.
						if (!Name.Equals("UDModal"))
						{
							if (arguments != null && arguments.Any() && arguments[0] is Endpoint e)
							{
								e.Children.Add(Name);
							}
							else
							{
								parentEndpoint.Children.Add(Name);
							}
						}

						if (string.IsNullOrEmpty(File))
                        {
                            File = parentEndpoint.File;
                        }
            
                        // Offsets add up through nesting: a parent offset of 10 and an own offset
                        // of 3 give 13.
                        ScriptOffset += parentEndpoint.ScriptOffset;
                        // A Stack built from a sequence pushes the items in order, and the parent
                        // enumerates top-first. Reversing the parent's [B, A] gives [A, B], which
                        // rebuilds a copy with B on top, so pushes here leave the parent
                        // unchanged.
                        StackTrace = new Stack<EndpointStackFrame>(parentEndpoint.StackTrace.Reverse());
                    }

                    StackTrace.Push(new EndpointStackFrame
                    {
                        EndpointId = Name,
                        Line = ScriptOffset
                    });

                    foreach (var variableName in variablesInScript)
                    {
						// Built-in names are skipped whatever their case, so $PSScriptRoot is
						// never copied.
						if (BuiltInVariables.Any(x => x.Equals(variableName, StringComparison.OrdinalIgnoreCase)))
						{
							continue;
						}

						var variable = cmdlet.SessionState.PSVariable.Get(variableName);

                        if (variable != null)
                        {
                            cmdlet.WriteDebug($"Found variable in endpoint AST: {variable.Name}");

                            // Constant and read-only variables are not copied, and an existing key
                            // keeps its first value.
                            if (variable != null && !variable.Options.HasFlag(ScopedItemOptions.Constant) && !variable.Options.HasFlag(ScopedItemOptions.ReadOnly))
                            {
                                if (!Variables.ContainsKey(variable.Name))
                                {
                                    var value = cmdlet.SessionState.PSVariable.GetValue(variable.Name);
                                    cmdlet.WriteDebug($"Setting variable {variable.Name} - {value}");
                                    Variables.Add(variable.Name, value);
                                }
                            }
                            else
                            {
                                cmdlet.WriteDebug($"Not setting variable {variable.Name} - {variable?.Options}");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    cmdlet.WriteWarning(ex.Message);
                }

                // With no endpoint service in the session, the endpoint is prepared but registered
                // nowhere.
                if (endpointService != null)
                {
                    endpointService.Register(this);
                }
            }
        }

        /// <summary>
        /// Searches nested script blocks too and keeps duplicates, which the ContainsKey check
        /// during registration makes harmless.
        /// </summary>
        public static IEnumerable<string> GetVariablesInAst(Ast ast)
        {
            return ast.FindAll(x => x is VariableExpressionAst, true).Cast<VariableExpressionAst>().Select(m => m.VariablePath.ToString());
        }

        /// <summary>
        /// Two endpoints with the same script text are equal whatever their names.
        /// </summary>
        public override bool Equals(object obj)
        {
            var otherEndpoint = obj as Endpoint;

            return otherEndpoint != null && otherEndpoint.ScriptBlock.ToString().Equals(ScriptBlock.ToString());
        }

        public override int GetHashCode()
        {
            return ScriptBlock.ToString().GetHashCode();
        }

        /// <summary>
        /// The names are lowercase and are compared case-insensitively during registration.
        /// </summary>
        public static string[] BuiltInVariables = new []
        {
            "_", "psscriptroot", "null"
        };
    }
}
