/*
 * Hosts a terminal agent process as a gRPC server. Start reports its dynamically bound port to the
 * Universal server and then waits until SetEnvironment delivers the environment config. Only after
 * that does it build the TerminalService that runs commands. Start does not return unless startup
 * throws.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using Grpc.Core.Logging;
using ProtoBuf.Grpc.Configuration;
using ProtoBuf.Grpc.Server;
using PowerShellUniversal.Host.Terminal;

namespace PowerShellUniversal.Host
{
    public class TerminalServiceImpl : ITerminalServiceGrpc
    {
        public Grpc.Core.Server _server;
        private EnvironmentConfig _environment;
        private IClient _universalClient;
        private ManualResetEvent _manualResetEvent;
        private ITerminalService _terminalService;
        
        public void Start(long instanceId, int parentProcessId, int universalPort)
        {
            try
            {
                Console.WriteLine($"Received: ParentProcessId: {parentProcessId} UniversalPort: {universalPort} InstanceId: {instanceId}");
            
                AppDomain.CurrentDomain.AssemblyResolve += UniversalAutomation.AssemblyResolver.OnAssemblyResolve;
            
                _manualResetEvent = new ManualResetEvent(false);
            
                // If the parent cannot be found or watched, the error is ignored and the process
                // runs without being tied to it.
                try
                {
                    var proc = Process.GetProcessById(parentProcessId);
                    proc.EnableRaisingEvents = true;
            
                    proc.Exited += (sender, e) =>
                    {
                        Environment.Exit(1);
                    };
                }
                catch (Exception)
                {
                }

                GrpcEnvironment.SetLogger(new ConsoleLogger());

                Console.WriteLine("Connecting to universal.");
                _universalClient = GrpcUniversalClient.GetClient(universalPort);

                // A value of -1 removes gRPC's message size limits for receiving and sending.
                var channelOptions = new []
                {
                    new ChannelOption("grpc.max_receive_message_length", -1),
                    new ChannelOption("grpc.max_send_message_length", -1)
                };
                
                // Port 0 on the loopback address lets the OS choose a free port; the real number
                // is read back from BoundPort after Start.
                _server = new Grpc.Core.Server(channelOptions)
                {
                    Ports =
                    {
                        // Bind to port 0 to get a dynamic port
                        new ServerPort("127.0.0.1", 0, ServerCredentials.Insecure)
                    }
                };

                _server.Services.AddCodeFirst<ITerminalServiceGrpc>(this);
                _server.Start();

                Console.WriteLine("Server port:" + _server.Ports.First().BoundPort.ToString());
                // Registers this process as a terminal agent, so the Universal server learns the
                // port to call.
                _universalClient.SetAgentInformation(new AgentInformation()
                {
                    ProcessId = instanceId,
                    Port = _server.Ports.First().BoundPort,
                    AgentType = AgentType.Terminal
                }).ToResult();

                // Waits for SetEnvironment, which arrives over gRPC, so the server must already be
                // running; _environment is assigned before the event is signalled.
                _manualResetEvent.WaitOne();

                _terminalService = new TerminalService(_environment, _universalClient);

                // An event that is never set keeps this thread parked here while gRPC calls are
                // served on other threads.
                new ManualResetEvent(false).WaitOne();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Failed to start terminal. " + ex.Message);
                throw;
            }
        }
        
        public async ValueTask SetEnvironment(EnvironmentConfig config)
        {
            await Task.CompletedTask;
            _environment = config;
            // Releases the wait in Start; a later call replaces _environment, but a
            // TerminalService already built keeps the config it was given.
            _manualResetEvent.Set();
        }

        public async ValueTask<TerminalCommandResponse> ExecuteCommandAsync(TerminalCommandRequest request)
        {
            // Null until Start has received the environment and built the service, so early
            // commands get this reply.
            if (_terminalService == null)
            {
                return new TerminalCommandResponse()
                {
                    Response = "Terminal not ready."
                };
            }
            
            var result = await _terminalService.ExecuteCommandAsync(request.Command);

            return new TerminalCommandResponse()
            {
                Response = result
            };
        }
    }
}
