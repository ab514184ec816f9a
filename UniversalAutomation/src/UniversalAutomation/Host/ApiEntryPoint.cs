/*
 * Runs an API child process. Start watches the parent process, opens its own gRPC server exposing
 * the IApiProxy calls, reports that server's port to the agent that launched it, and then blocks.
 * Incoming calls add, remove and execute endpoints through a PowerShellApiService, which also
 * takes the environment config and resets the runspace pool. That service is created in Start, so
 * these calls depend on Start having reached that point. Proxy members this process does not serve
 * throw NotSupportedException.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using ProtoBuf.Grpc.Client;
using ProtoBuf.Grpc.Configuration;
using ProtoBuf.Grpc.Server;
using PowerShellUniversal;

namespace UniversalAutomation.Host
{
    public class ApiEntryPoint : IApiProxy, IChildProcess
    {
        private global::Grpc.Core.Server _server;
        private Channel _channel;
        private IAgent _client;
        private PowerShellApiService _apiService;
        private IClient _universalClient;

        public ProxyType ProxyType
        {
            get { throw new NotSupportedException(); }
        }

        public ExecutionEnvironment Environment
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public void Start(int port, int parentProcessId, int universalPort)
        {
            // Connect to parent
            try
            {
                // Ties this process's lifetime to the parent; if the parent is already gone or
                // cannot be opened, the error is printed and startup continues.
                var proc = Process.GetProcessById(parentProcessId);
                proc.EnableRaisingEvents = true;

                proc.Exited += (sender, e) =>
                {
                    System.Environment.Exit(1);
                };
            }
            catch (Exception ex)
            {
                Console.WriteLine("Connecting to parent process." + ex.Message);
            }

            AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolver.OnAssemblyResolve;
            
            // Port 0 lets the OS pick a free port, and -1 lifts gRPC's message size limits in both
            // directions.
            _server = new global::Grpc.Core.Server(new[]
            {
               new ChannelOption("grpc.max_receive_message_length", -1),
    new ChannelOption("grpc.max_send_message_length", -1)
            }) {Ports = { new ServerPort("localhost", 0, ServerCredentials.Insecure) } };
            _server.Services.AddCodeFirst<IApiProxy>(this);

            Console.WriteLine("Client port:" + port.ToString());
            // The port argument belongs to the agent's server; this channel is used to report this
            // process's own port back to it.
            _channel = new Channel(string.Format("localhost:{0}", port), ChannelCredentials.Insecure, new[]{
                new ChannelOption("grpc.max_receive_message_length", -1),
    new ChannelOption("grpc.max_send_message_length", -1)});
    
            _client = _channel.CreateGrpcService<IAgent>();

            _universalClient = GrpcUniversalClient.GetClient(universalPort);

            _apiService = new PowerShellApiService(_universalClient);

            try
            {
                _server.Start();
                // The bound port is known only after the server has started, so it is read here,
                // after Start, and then sent to the agent.
                _client.SetAgentInformation(new AgentInformation() {Port = _server.Ports.First().BoundPort});
                // An event that is never set keeps Start blocked for the life of the process while
                // the server handles calls.
                new ManualResetEvent(false).WaitOne();
            }
            catch (RpcException ex)
            {
                // When reporting the port fails with an RPC error, the message and any non-binary
                // trailers are printed and Start returns; other exceptions propagate.
                Console.WriteLine("Failed to set agent port. " + ex.Message);

                if (ex.Trailers != null)
                {
                    Console.WriteLine("Trailing meta data: ");
                    foreach (var entry in ex.Trailers.Where(m => !m.IsBinary))
                    {
                        Console.WriteLine($"{entry.Key}:{entry.Value}");
                    }
                }
            }
        }

        public async ValueTask<ApiResponse> ExecuteAsync(ApiRequest request, CancellationToken cancellationToken)
        {
            await Task.CompletedTask;
            try
            {
                // An exception from the request becomes a 500 response whose body is the exception
                // message, rather than a failed gRPC call.
                return _apiService.ExecuteRequest(request);
            }
            catch (Exception ex)
            {
                return new ApiResponse()
                {
                    StatusCode = 500,
                    Body = ex.Message
                };
            }
        }

        public Task StartAsync(ExecutionEnvironment executionEnvironment)
        {
            throw new NotSupportedException();
        }

        public Task StopAsync()
        {
            throw new NotSupportedException();
        }

        public async ValueTask AddEndpointAsync(Endpoint endpoint)
        {
            await Task.CompletedTask;
            _apiService.AddApi(endpoint);
        }

        public async ValueTask RemoveEndpointAsync(Endpoint endpoint)
        {
            await Task.CompletedTask;
            _apiService.DeleteApi(endpoint);
        }

        public async ValueTask<StringRequest> SetEnvironment(EnvironmentConfig environmentConfig)
        {
            await Task.CompletedTask;
            return _apiService.SetEnvironment(environmentConfig);
        }

        public async ValueTask<System.Collections.Generic.List<ChildRunspace>> GetRunspaces()
        {
            await Task.CompletedTask;
            return RunspaceTools.GetRunspaces();
        }

        public void Restart()
        {
            return;
        }

        public async ValueTask ResetRunspacePool()
        {
            await Task.CompletedTask;
            _apiService.ResetRunspacePool();
        }

        public async ValueTask<System.Collections.Generic.List<ChildProcessAssembly>> GetAssemblies()
        {
            await Task.CompletedTask;

            // Lists each assembly loaded in this process with its simple name, version and file
            // location.
            return AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => new ChildProcessAssembly()
                {
                    Name = a.GetName().Name,
                    Version = a.GetName().Version.ToString(),
                    Path = a.Location
                }).ToList();
        }
    }
}
