/*
 * Runs the security child process. Startup hooks assembly resolution to this assembly's folder and
 * starts a SecurityService, which watches the parent process, connects to the universal server and
 * to the agent, serves ISecurityService on a free loopback port and reports that port to the agent
 * before blocking its thread for good. SetEnvironment has to come before AuthenticateAsync or
 * AuthorizeAsync, because it creates the SecurityProcessor those calls forward to.
 */
using System;
using System.Linq;
using System.Management.Automation.Runspaces;
using System.Net.Http;
using System.Threading.Tasks;
using Grpc.Core;
using Grpc.Core.Logging;
using PowerShellUniversal;
using ProtoBuf.Grpc.Server;
using Serilog;
using System.IO;
using System.Reflection;

namespace Security {
    public static class Startup
    {
        public static SecurityService service;

        static Startup()
        {
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
        }

        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args) {
            // Cut at the first comma to the simple name, which is probed as name.dll next to this
            // assembly.
            var name = args.Name.Split(',')[0];

            try {
                var assemblyPath = Path.Combine(Path.GetDirectoryName(typeof(Startup).Assembly.Location), name + ".dll");
                if (File.Exists(assemblyPath)) {
                    return Assembly.LoadFrom(assemblyPath);
                }

                return null;
            } catch (Exception) {
            }

            return null;
        }

        public static void Start(int port, int parentProcessId, int universalPort) {
            try {
                service = new SecurityService();
                service.Start(port, parentProcessId, universalPort);
            } catch(Exception ex) {
                // The inner exception is rethrown when there is one, else the exception itself.
                if(ex.InnerException != null) {
                    throw ex.InnerException;
                }

                throw;
            }
        }
    }

    public class SecurityService : ISecurityService, IChildProcess { 
        public Server _server;
        private Channel _channel;
        private IAgent _client;
        private EnvironmentConfig _environment;
        private IClient _universalClient;
        private SecurityProcessor _securityProcessor;

        /// <summary>
        /// Never returns: after setup it waits on a local event that nothing signals, so the
        /// caller's thread stays parked while gRPC serves calls.
        /// </summary>
        public void Start(int port, int parentProcessId, int universalPort) {
            try { 
                // If the parent has already exited, GetProcessById throws and the error is
                // swallowed, so no exit hook is installed.
                var proc = System.Diagnostics.Process.GetProcessById(parentProcessId);
                proc.EnableRaisingEvents = true;
                proc.Exited += (sender, e) =>
                {
                    // Exit code 1 ends this process as soon as the parent ends.
                    Environment.Exit(1);
                };
            } catch(Exception) { 
            }

            GrpcEnvironment.SetLogger(new ConsoleLogger());

            _universalClient = GrpcUniversalClient.GetClient(universalPort);

            // Channel back to the agent on the given port; -1 lifts the gRPC message size limits
            // in both directions.
            _channel = new Channel($"127.0.0.1:{port}", ChannelCredentials.Insecure, new [] { 
                new ChannelOption(ChannelOptions.MaxReceiveMessageLength, -1), 
                new ChannelOption(ChannelOptions.MaxSendMessageLength, -1) 
            });

            _client = ProtoBuf.Grpc.Client.GrpcClientFactory.CreateGrpcService<IAgent>(_channel);

            _server = new Server(new [] { 
                new ChannelOption(ChannelOptions.MaxReceiveMessageLength, -1), 
                new ChannelOption(ChannelOptions.MaxSendMessageLength, -1) 
            })
            {
                // Port 0 lets the system pick a free port; the real one is known only after Start.
                Ports = { new ServerPort("127.0.0.1", 0, ServerCredentials.Insecure) }
            };

            _server.Services.AddCodeFirst<ISecurityService>(this);

            _server.Start();

            // Must follow Start, since BoundPort is filled in only once the server has bound.
            _client.SetAgentInformation(new AgentInformation() { 
                Port = _server.Ports.First().BoundPort
            });

            var ev =new System.Threading.ManualResetEvent(false);
            ev.WaitOne();
        }

        public async ValueTask SetEnvironment(EnvironmentConfig environment)
        {
            await System.Threading.Tasks.Task.CompletedTask;
            // Each call replaces the processor, so a new session state is built from the new
            // config and later requests use it.
            _environment = environment;
            _securityProcessor = new SecurityProcessor(_environment, _universalClient);
        }

        public async ValueTask<AuthenticateResponse> AuthenticateAsync(AuthenticateRequest request)
        {
            // Null until SetEnvironment has run, so a call before it throws
            // NullReferenceException.
            return await _securityProcessor.AuthenticateAsync(request);
        }

        public async ValueTask<AuthorizationResponse> AuthorizeAsync(AuthorizationRequest request)
        {
            return await _securityProcessor.AuthorizeAsync(request);
        }

        public async ValueTask<System.Collections.Generic.List<ChildRunspace>> GetRunspaces() {
            await System.Threading.Tasks.Task.CompletedTask;
            return RunspaceTools.GetRunspaces();
        }

        public void Restart()
        {
            // Not supported in this process; any call throws.
            throw new NotImplementedException();
        }

        public async ValueTask ResetRunspacePool() {
            // Completes without work; runspaces here are created per request.
            await System.Threading.Tasks.Task.CompletedTask;
        }

        public async ValueTask<System.Collections.Generic.List<ChildProcessAssembly>> GetAssemblies() {
            await System.Threading.Tasks.Task.CompletedTask;
            // Lists every assembly loaded into the app domain with its simple name, version and
            // file location.
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => new ChildProcessAssembly() { Name = a.GetName().Name, Version = a.GetName().Version.ToString(), Path = a.Location }).ToList();
        }
    }
    
}
