/*
 * Runs the dashboard child process. Startup hooks assembly resolution to this assembly's folder
 * and runs a StartupImpl, which connects to the dashboard client on the given port and to the
 * universal server, hands both to a UniversalDashboardService, serves IDashboardServer on a free
 * port and reports that port back. Start then waits up to ten seconds for StartupInfo, which sets
 * startInfoSent, and afterwards blocks on the shutdown event. Most other server methods forward
 * straight to the UniversalDashboardService.
 */
using System;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Grpc.Core;
using PowerShellUniversal;
using ProtoBuf.Grpc.Server;

namespace UniversalDashboard {
    public static class Startup
    {

        public static StartupImpl Instance;

        static Startup()
        {
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
        }

        /// <summary>
        /// Load failures are printed to the console; the runtime still gets null.
        /// </summary>
        public static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args) {
            var name = args.Name.Split(',')[0];

            try {
                var assemblyPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(Startup).Assembly.Location), name + ".dll");
                if (System.IO.File.Exists(assemblyPath)) {
                    return Assembly.LoadFrom(assemblyPath);
                }

                return null;
            } catch (Exception ex) {
                Console.WriteLine(ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Errors are printed before being rethrown, with the inner exception's message too when
        /// there is one.
        /// </summary>
        public static void Start(int port, int parentProcessId, int universalPort) {
            try { 
                var startupImpl = new StartupImpl();
                startupImpl.Start(port, parentProcessId, universalPort);
            } catch(Exception ex) {
                Console.WriteLine(ex.Message);
                // The inner exception is rethrown when there is one, else the exception itself.
                if(ex.InnerException != null) {
                    Console.WriteLine(ex.InnerException.Message);
                    throw ex.InnerException;
                }

                throw;
            }
        }
    }
    
    public class StartupImpl : IDashboardServer, IChildProcess
    {
        private Server _server;
        private Channel _channel;
        private IDashboardClient _client;
        /// <summary>
        /// Signalled by StartupInfo once the dashboard data has been handled; Start waits on it.
        /// </summary>
        private System.Threading.ManualResetEvent startInfoSent;
        /// <summary>
        /// Start blocks on this for the rest of the process's life once startup is done.
        /// </summary>
        private System.Threading.ManualResetEvent shutdown;

        private UniversalAutomation.Host.UniversalDashboardService _universalDashboardService;

        public void Start(int port, int parentProcessId, int universalPort) {
            shutdown = new System.Threading.ManualResetEvent(false);
            try { 
                // A parent that is already gone makes GetProcessById throw; the message is printed
                // and no exit hook is set.
                var proc = System.Diagnostics.Process.GetProcessById(parentProcessId);
                proc.EnableRaisingEvents = true;
                proc.Exited += (sender, e) =>
                {
                    Environment.Exit(1);
                };
            } catch(Exception ex) {
                Console.WriteLine(ex.Message);
            }

            _channel = new Channel($"127.0.0.1:{port}", ChannelCredentials.Insecure, new [] { 
                new ChannelOption(ChannelOptions.MaxReceiveMessageLength, -1), 
                new ChannelOption(ChannelOptions.MaxSendMessageLength, -1) 
            });

            _client = ProtoBuf.Grpc.Client.GrpcClientFactory.CreateGrpcService<IDashboardClient>(_channel);
            // A separate channel to the universal server, handed to the service alongside the
            // dashboard client.
            var universalClient = GrpcUniversalClient.GetClient(universalPort);
             _universalDashboardService = new UniversalAutomation.Host.UniversalDashboardService(_client, universalClient);

              _server = new Server(new [] { 
                new ChannelOption(ChannelOptions.MaxReceiveMessageLength, -1), 
                new ChannelOption(ChannelOptions.MaxSendMessageLength, -1) 
            })
            {
                // Port 0 picks a free port, read back as BoundPort after Start.
                Ports = { new ServerPort("localhost", 0, ServerCredentials.Insecure) }
            };

            _server.Services.AddCodeFirst<IDashboardServer>(this);
            
            // Created before the server starts, because StartupInfo may arrive as soon as the port
            // is announced and calls Set on it.
            startInfoSent = new System.Threading.ManualResetEvent(false);

            _server.Start();

            // Tells the client which port this server bound, so it can call StartupInfo and the
            // other methods.
            _client.SetAgentInfo(new AgentInformation() { 
                Port = _server.Ports.First().BoundPort
            });

            _client.LogInfo("Waiting for dashboard information...");
            // Waits at most 10000 ms, ten seconds; the return value is ignored, so Start moves on
            // after the timeout whether or not StartupInfo came.
            startInfoSent.WaitOne(10000);

            try {
                _client.LogInfo("Dashboard information received. Starting dashboard.");
                // Blocks the thread until shutdown is signalled; the process can also end through
                // the parent exit hook.
                shutdown.WaitOne();
            } catch(Exception ex) {
                Console.WriteLine(ex.Message);
                _client.LogError("Failed to start dashboard. " + ex.Message);
                // The startup error is reported as an empty string; the message itself went out
                // through LogError.
                _client.StartupError(string.Empty);
            }

        }

        public async ValueTask StartDashboard()
        {
            
            await _universalDashboardService.StartDashboard();
        }

        /// <summary>
        /// Set only after the service has finished with the message, so Start resumes once startup
        /// data is in place; if the service throws, the event stays unset and Start falls through
        /// after its ten-second wait.
        /// </summary>
        public async ValueTask<StringRequest> StartupInfo(DashboardStartup message) { 
            var result = await _universalDashboardService.StartupInfo(message);
            startInfoSent.Set();
            return result;
        }

        public async ValueTask SetSessionId(DashboardSetSessionId sessionId)
        {
            await _universalDashboardService.SetSessionId(sessionId);
        }

        public async ValueTask RequestStateResponse(DashboardRequestStateResponse message)
        {
            await _universalDashboardService.RequestStateResponse(message);
        }

        public async ValueTask<StringRequest> GetStartupError()
        {
            return await _universalDashboardService.GetStartupError();
        }

        public async ValueTask<StringRequest> GetDashboard(DashboardInfo message)
        {
            return await _universalDashboardService.GetDashboard(message);
        }

        public async ValueTask<DashboardExecuteEndpointResponse> ExecuteEndpoint(DashboardExecuteEndpointRequest request)
        {
            return await _universalDashboardService.ExecuteEndpoint(request);
        }

        public async ValueTask<StringRequest> FindAsset(StringRequest message)
        {
            return await _universalDashboardService.FindAsset(message);
        }

        public async ValueTask<BoolRequest> SessionExists(StringRequest id)
        {
            return await _universalDashboardService.SessionExists(id);
        }

        public async ValueTask<DashboardDiagnostics> GetDiagnostics()
        {
            return await _universalDashboardService.GetDiagnostics();
        }

        /// <summary>
        /// The runspace list comes from RunspaceTools, not from the dashboard service.
        /// </summary>
        public async ValueTask<System.Collections.Generic.List<ChildRunspace>> GetRunspaces() {
            await System.Threading.Tasks.Task.CompletedTask;
            return RunspaceTools.GetRunspaces();
        }

        public async ValueTask<System.Collections.Generic.List<ChildProcessAssembly>> GetAssemblies()
        {
            await System.Threading.Tasks.Task.CompletedTask;
            // Same listing as the security process: name, version and location of each loaded
            // assembly.
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => new ChildProcessAssembly() { Name = a.GetName().Name, Version = a.GetName().Version.ToString(), Path = a.Location }).ToList();
        }

        public void Restart()
        {
            // Not supported here; any call throws.
            throw new NotImplementedException();
        }

        public async ValueTask Continue(StringRequest id)
        {
            // Only the id string is passed on.
            await _universalDashboardService.Continue(id.Value);
        }

        public async ValueTask<StringRequest> GetTitle()
        {
            return await _universalDashboardService.GetTitle();
        }

        public async ValueTask ResetRunspacePool()
        {
            await _universalDashboardService.ResetRunspacePool();
        }

        public async ValueTask RegisterEndpoint(RegisterEndpoint request)
        {
            await _universalDashboardService.RegisterEndpoint(request);
        }
    }
}
