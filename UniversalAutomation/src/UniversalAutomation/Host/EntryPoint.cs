/*
 * Runs as a job agent process: Start ties its lifetime to the parent process, serves IJobServer on
 * a free localhost port over gRPC, connects back to the server's IJobAgent on the given port,
 * reports its own bound port, then parks the thread. For each ExecuteScript call it builds a
 * runspace whose host talks to the server through JobAgentProtocol, runs the requested command,
 * and returns the output as CLIXML. CancelJob may arrive while a job runs; it shares the _canceled
 * flag and the _powerShell field with ExecuteScript, and the flag is also set when a host read is
 * cancelled.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using PowerShellUniversal;
using ProtoBuf.Grpc.Client;
using ProtoBuf.Grpc.Server;
using UniversalHost;

namespace UniversalAutomation.Host
{
    /// <summary>
    /// The job agent: runs the script of a job in a runspace whose host talks to the server, and
    /// sends back the script's output.
    /// </summary>
    public class EntryPoint : IJobServer
    {
        private global::Grpc.Core.Server _server;
        private Channel _channel;
        private IJobAgent _client;
        private IClient _universalClient;
        private PowerShell _powerShell;
        private bool _canceled;

        public void Start(int parentProcessId, int port, bool debug, int universalPort)
        {
            try
            {
                var proc = Process.GetProcessById(parentProcessId);
                // EnableRaisingEvents must be true for Exited to fire; when the parent ends, this
                // process exits with code 1.
                proc.EnableRaisingEvents = true;

                proc.Exited += (sender, e) =>
                {
                    System.Environment.Exit(1);
                };
            }
            catch (Exception ex)
            {
                // If the parent can't be found, the error is printed and the agent runs on without
                // a watch on its parent.
                Console.WriteLine("Connecting to parent process." + ex.Message);
            }

            AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolver.OnAssemblyResolve;

            // A length of -1 lifts the message size limit both ways, so large parameters or script
            // output are not rejected.
            var channelOptions = new[]
            {
                new ChannelOption(ChannelOptions.MaxReceiveMessageLength, -1),
                new ChannelOption(ChannelOptions.MaxSendMessageLength, -1)
            };

            // Port 0 lets the operating system pick a free port; BoundPort reads the real one once
            // the server has started.
            _server = new global::Grpc.Core.Server(channelOptions) { Ports = { new ServerPort("localhost", 0, ServerCredentials.Insecure) } };
            _server.Services.AddCodeFirst<IJobServer>(this);

            _channel = new Channel($"localhost:{port}", ChannelCredentials.Insecure, channelOptions);
            _client = _channel.CreateGrpcService<IJobAgent>();
            _universalClient = GrpcUniversalClient.GetClient(universalPort);

            _server.Start();
            // Tells the server which port to call this agent on, which can only be known after
            // Start has bound the port.
            _client.SetAgentInformation(new AgentInformation() { Port = _server.Ports.First().BoundPort }).ToResult();
            // Parks this thread for good; the process ends only through Environment.Exit, when the
            // parent exits or ShutdownServer is called.
            new ManualResetEvent(false).WaitOne();
        }

        public async ValueTask<ExecuteScriptResponse> ExecuteScript(ExecuteScriptRequest request)
        {
            await Task.CompletedTask;
            var response = new ExecuteScriptResponse();

            // The request's variables are appended to its environment's list, or to a new config
            // when none was sent, before the session state is built from it.
            var environment = request.Environment ?? new EnvironmentConfig();
            foreach (var variable in request.Variables)
            {
                environment.Variables.Add(variable);
            }

            try
            {
                using var runspace = RunspaceFactory.CreateRunspace(new AutomationHost(new JobAgentProtocol(_client)), EnvironmentConfigService.CreateSessionState(environment));
                runspace.Open();

                var sessionState = runspace.SessionStateProxy;
                // The request carries these preferences as numbers that map onto ActionPreference
                // values.
                sessionState.SetVariable("ErrorActionPreference", (ActionPreference)request.ErrorAction);
                sessionState.SetVariable("InformationPreference", (ActionPreference)request.InfoAction);
                // Verbose and Debug only ever raise their preference to Continue; false leaves the
                // runspace default.
                if (request.Verbose)
                {
                    sessionState.SetVariable("VerbosePreference", ActionPreference.Continue);
                }

                if (request.Debug)
                {
                    sessionState.SetVariable("DebugPreference", ActionPreference.Continue);
                }

                // Scripts reach the server through $UniversalClient and $ResourceClient.
                sessionState.SetVariable("UniversalClient", _universalClient);
                sessionState.SetVariable("ResourceClient", new GrpcResourceClient(_universalClient));

                if (!string.IsNullOrEmpty(request.WorkingDirectory))
                {
                    sessionState.Path.SetLocation(request.WorkingDirectory);
                }

                using var powerShell = PowerShell.Create();
                powerShell.Runspace = runspace;
                // With Module "M" and Command "Get-X", this runs M\Get-X, which picks that
                // module's command even if another module exports the same name.
                powerShell.AddCommand(string.IsNullOrEmpty(request.Module) ? request.Command : $"{request.Module}\\{request.Command}");
                foreach (var parameter in request.Parameters)
                {
                    powerShell.AddParameter(parameter.Name, GetValue(parameter));
                }

                // Errors go to the server one at a time as they are added, not after the command
                // ends.
                powerShell.Streams.Error.DataAdded += (sender, e) =>
                {
                    var error = powerShell.Streams.Error[e.Index];
                    if (IsCancelled(error.Exception))
                    {
                        // The host's read was cancelled, and the cmdlet reading turned that into an error.
                        _canceled = true;
                        powerShell.BeginStop(null, null);
                        return;
                    }

                    _client.WriteError(new JobError { Message = error.ToString(), StackTrace = error.ScriptStackTrace }).ToResult();
                };

                // A cancel that came while the runspace opened stops the job before it runs.
                _powerShell = powerShell;
                // Invoke waits until the command ends or is stopped; CancelJob can only stop it
                // once _powerShell has been set just above.
                var output = _canceled ? new Collection<PSObject>() : powerShell.Invoke();

                if (!request.DiscardPipeline)
                {
                    // Null items are skipped; each of the others is sent as CLIXML with the full
                    // name of its base object's type, so an integer goes as System.Int32.
                    response.ScriptOutput.AddRange(output.Where(m => m != null).Select(m => new JobOutputResponse { Type = m.BaseObject.GetType().FullName, Data = PSSerializer.Serialize(m) }));
                }

                // A job cancelled during the run reports failure even when Invoke returned
                // normally.
                response.Success = !_canceled;
            }
            catch (Exception ex)
            {
                // A RuntimeException's error record gives PowerShell's full error text; any other
                // exception gives its message, and a stop made by CancelJob surfaces here as
                // PipelineStoppedException, which counts as a cancel.
                response.Error = (ex as RuntimeException)?.ErrorRecord?.ToString() ?? ex.Message;
                _canceled |= ex is PipelineStoppedException || IsCancelled(ex);
            }
            finally
            {
                // Cleared so a later CancelJob does not stop a PowerShell that has already been
                // disposed.
                _powerShell = null;
            }

            response.Canceled = _canceled;
            return response;
        }

        public async ValueTask CancelJob()
        {
            await Task.CompletedTask;
            // The flag is set first, so a cancel that arrives before _powerShell is assigned is
            // still seen before Invoke.
            _canceled = true;
            _powerShell?.Stop();
        }

        public async ValueTask ShutdownServer()
        {
            await Task.CompletedTask;
            // Exit waits 100 ms so the reply to this call can reach the server first; the task is
            // not awaited.
            _ = Task.Delay(100).ContinueWith(task => System.Environment.Exit(0));
        }

        public async ValueTask<System.Collections.Generic.List<ChildRunspace>> GetRunspaces()
        {
            await Task.CompletedTask;
            return RunspaceTools.GetRunspaces();
        }

        public async ValueTask<System.Collections.Generic.List<ChildProcessAssembly>> GetAssemblies()
        {
            await Task.CompletedTask;
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => new ChildProcessAssembly() { Name = a.GetName().Name, Version = a.GetName().Version.ToString(), Path = a.Location }).ToList();
        }

        public async ValueTask ResetRunspacePool()
        {
            await Task.CompletedTask;
        }

        public void Restart()
        {
            return;
        }

        /// <summary>
        /// A parameter with a type is converted to it the way PowerShell converts; true and false
        /// become booleans.
        /// </summary>
        private static object GetValue(JobParameterRequest parameter)
        {
            if (string.IsNullOrEmpty(parameter.Type))
            {
                return parameter.Value;
            }

            // Parameter.Type is a type name, such as System.Int32, that PowerShell resolves to a
            // Type.
            var type = LanguagePrimitives.ConvertTo<Type>(parameter.Type);
            if (type == typeof(bool) || type == typeof(SwitchParameter))
            {
                // Booleans and switches are both passed as bool; bool.Parse reads "true" or
                // "False" in any case and throws on any other text.
                return bool.Parse(parameter.Value);
            }

            // Other types use PowerShell's conversion; Value "42" with Type System.Int32 becomes
            // the integer 42.
            return LanguagePrimitives.ConvertTo(parameter.Value, type);
        }

        private static bool IsCancelled(Exception ex)
        {
            // Walks the inner exceptions, so a JobCancelledException wrapped by a cmdlet error or
            // a RuntimeException still counts as a cancel.
            for (; ex != null; ex = ex.InnerException)
            {
                if (ex is JobCancelledException)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
