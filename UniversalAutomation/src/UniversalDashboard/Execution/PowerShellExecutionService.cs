/*
 * Runs an app's endpoint scripts on runspaces leased from UDRunspaceFactory, and keeps endpoints
 * the server registers. ExecuteEndpoint sets the endpoint's variables, then the request's
 * variables, then fixed request values, runs the endpoint's script text, and adds error-stream
 * records to the caller's list as they arrive. RegisterEndpoint parses the sent script and hands
 * the endpoint to EndpointService, which files it on the session's page or among the shared
 * endpoints. When the environment enables the debugger, a breakpoint blocks the script in
 * WaitForContinue until Continue releases the semaphore in _stopped that both share under the
 * endpoint's name.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Management.Automation;
using System.Threading;
using System.Threading.Tasks;
using PowerShellUniversal;
using UniversalDashboard.Models;
using Endpoint = UniversalDashboard.Models.Endpoint;
using UniversalDashboard.Services;

namespace UniversalDashboard.Execution
{
    /// <summary>
    /// Runs an app's endpoints in runspaces from the app's pool, with the request's variables set.
    /// </summary>
    public class PowerShellExecutionService : IDisposable
    {
        private readonly UDRunspaceFactory _runspaceFactory;
        private readonly EndpointService _endpointService;
        private readonly DashboardStartup _startup;
        /// <summary>
        /// One semaphore per endpoint name, starting at zero: each Continue adds one release and
        /// each debugger stop takes one, so a Continue made before the stop lets that stop pass at
        /// once.
        /// </summary>
        private readonly ConcurrentDictionary<string, SemaphoreSlim> _stopped = new ConcurrentDictionary<string, SemaphoreSlim>();

        public PowerShellExecutionService(DashboardHubProxy dashboardHub, StateRequestService stateRequestService, UDRunspaceFactory runspaceFactory, EndpointService endpointService, DashboardStartup startup, IClient universalClient)
        {
            _runspaceFactory = runspaceFactory;
            _endpointService = endpointService;
            _startup = startup;
        }

        /// <summary>
        /// Returns the endpoint's output; errors that don't stop it are added to the list, and one
        /// that does is thrown.
        /// </summary>
        public async Task<IEnumerable<PSObject>> ExecuteEndpoint(PowerShellUniversal.ExecutionContext context, AbstractEndpoint endpoint, List<string> nonTerminatingErrors)
        {
            // Disposing the lease at the end of the method hands the runspace back to the pool;
            // while all leases are out, this await waits until one comes back.
            using var runspace = await _runspaceFactory.GetRunspaceAsync();
            using var powerShell = PowerShell.Create();
            powerShell.Runspace = runspace.Runspace;

            var variables = runspace.Runspace.SessionStateProxy;
            // Variables are set in this order so later sources win: with an endpoint Body of "a"
            // and a request Body of "b", the script sees $Body as "b", and the fixed names set
            // below override both. Pooled runspaces keep their variables between leases unless
            // recycling is on, so a name this request does not set can still hold an earlier
            // request's value.
            foreach (var variable in endpoint.Variables)
            {
                variables.SetVariable(variable.Key, variable.Value);
            }

            foreach (var variable in context.Variables)
            {
                variables.SetVariable(variable.Key, variable.Value);
            }

            variables.SetVariable("Headers", context.Headers);
            variables.SetVariable("Cookies", context.Cookies);
            variables.SetVariable("Query", context.Query);
            variables.SetVariable("Files", context.Files);
            variables.SetVariable("Roles", context.Roles);
            variables.SetVariable("ClaimsPrincipal", context.ClaimsPrincipal);
            variables.SetVariable(Constants.SessionId, context.SessionId);
            variables.SetVariable(Constants.PageId, context.PageId);
            variables.SetVariable("Endpoint", endpoint);

            // The cast throws for an AbstractEndpoint that is not an Endpoint. Only the script's
            // text is passed, so it is parsed again in this runspace.
            powerShell.AddScript(((Endpoint)endpoint).ScriptBlock.ToString());
            // Each record written to the error stream is added as text while the script runs; a
            // terminating error is not added here but is thrown by EndInvoke.
            powerShell.Streams.Error.DataAdded += (sender, e) => nonTerminatingErrors.Add(powerShell.Streams.Error[e.Index].ToString());

            // The handler is kept in a variable so that the same delegate can be removed in the
            // finally block.
            EventHandler<DebuggerStopEventArgs> onStop = (sender, e) => WaitForContinue(endpoint.Name, e);
            if (_startup.Environment?.Environment?.EnableDebugger == true)
            {
                runspace.Runspace.Debugger.DebuggerStop += onStop;
            }

            try
            {
                // FromAsync wraps BeginInvoke and EndInvoke in a task, so no thread is held while
                // the script runs; EndInvoke returns the output or throws the terminating error.
                return await Task.Factory.FromAsync(powerShell.BeginInvoke(), powerShell.EndInvoke);
            }
            finally
            {
                // The handler must come off before the runspace goes back to the pool, or a later
                // endpoint run on it would stop and wait under this endpoint's name. Removing a
                // handler that was never added does nothing, so this runs even when the debugger
                // is off.
                runspace.Runspace.Debugger.DebuggerStop -= onStop;
            }
        }

        /// <summary>
        /// Registers an endpoint that the server sends for a session's page.
        /// </summary>
        public async Task RegisterEndpoint(RegisterEndpoint request)
        {
            await Task.CompletedTask;
            // A script that does not parse throws here, before anything is registered.
            var endpoint = new Endpoint(ScriptBlock.Create(request.Content))
            {
                Name = request.EndpointId,
                SessionId = request.SessionId,
                PageId = request.PageId
            };

            // Null variables count as none; a repeated key keeps its last value.
            foreach (var variable in request.Variables ?? new List<KeyValue>())
            {
                endpoint.Variables[variable.Key] = variable.Value;
            }

            // An id already registered in the same place is replaced.
            _endpointService.Register(endpoint);
        }

        /// <summary>
        /// Resumes the endpoint with this id, which the debugger stopped; if it has not stopped yet,
        /// it goes on when it does.
        /// </summary>
        public void Continue(string id)
        {
            // GetOrAdd lets this work whether or not the stop has happened yet; two calls before
            // any stop let the next two stops pass.
            _stopped.GetOrAdd(id, key => new SemaphoreSlim(0)).Release();
        }

        public void ResetRunspacePool()
        {
            _runspaceFactory.ResetPool();
        }

        public void Dispose()
        {
            _runspaceFactory.Dispose();
        }

        private void WaitForContinue(string id, DebuggerStopEventArgs e)
        {
            var stopped = _stopped.GetOrAdd(id, key => new SemaphoreSlim(0));
            // Runs on the thread that hit the breakpoint, so the script waits here. Runs of the
            // same endpoint share one semaphore, so each Continue resumes only one of them.
            stopped.Wait();
            e.ResumeAction = DebuggerResumeAction.Continue;
        }
    }
}
