using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Grpc.Core;
using PowerShellUniversal;
using ProtoBuf.Grpc.Client;
using ProtoBuf.Grpc.Server;

namespace StandInServer
{
    /// <summary>
    /// The server's side of one agent: a gRPC server on 127.0.0.1 with the server's contracts, and
    /// the pwsh process that loads UniversalAutomation.dll and calls one start method.
    /// </summary>
    public sealed class AgentProcess : IDisposable
    {
        private static readonly ChannelOption[] Unlimited =
        {
            new ChannelOption(ChannelOptions.MaxReceiveMessageLength, -1),
            new ChannelOption(ChannelOptions.MaxSendMessageLength, -1)
        };

        private readonly Server _server = new Server(Unlimited) { Ports = { new ServerPort("127.0.0.1", 0, ServerCredentials.Insecure) } };
        private readonly TaskCompletionSource<AgentInformation> _agentInformation = new TaskCompletionSource<AgentInformation>(TaskCreationOptions.RunContinuationsAsynchronously);
        private readonly ResourceHttpServer _resources;
        private Process _process;
        private Channel _channel;

        public AgentProcess(ServerState state)
        {
            state.AgentStarted = information => _agentInformation.TrySetResult(information);
            _server.Services.AddCodeFirst(state.CreateClient());
            _server.Services.AddCodeFirst<IAgent>(new AgentCallbacks(state));
            _resources = new ResourceHttpServer(state.Resources);
            state.Environment.Variables.Add(new Variable("PSUComputerName") { Value = _resources.Url });
            Console.Error.WriteLine("resources: " + _resources.Url);
        }

        public int Port => _server.Ports.First().BoundPort;

        public Server.ServiceDefinitionCollection Services => _server.Services;

        public string WorkingDirectory { get; set; } = Environment.CurrentDirectory;

        /// <summary>
        /// Starts the server and pwsh; the start call is PowerShell with {port} for the server's port
        /// and {pid} for this process.
        /// </summary>
        public void Start(string startCall)
        {
            _server.Start();
            var agentFolder = GetSetting("AgentFolder");
            var call = startCall.Replace("{port}", Port.ToString()).Replace("{pid}", Environment.ProcessId.ToString());
            var startInfo = new ProcessStartInfo(FindPwsh())
            {
                WorkingDirectory = WorkingDirectory,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                RedirectStandardInput = true,
                UseShellExecute = false
            };
            startInfo.ArgumentList.Add("-NoProfile");
            startInfo.ArgumentList.Add("-NonInteractive");
            startInfo.ArgumentList.Add("-Command");
            startInfo.ArgumentList.Add($"Add-Type -Path '{Path.Combine(agentFolder, "UniversalAutomation.dll")}'; {call}");

            _process = Process.Start(startInfo);
            _process.OutputDataReceived += (sender, e) => { if (e.Data != null) Console.Error.WriteLine("[agent] " + e.Data); };
            _process.ErrorDataReceived += (sender, e) => { if (e.Data != null) Console.Error.WriteLine("[agent] " + e.Data); };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
        }

        /// <summary>
        /// Waits until the agent reports the port it serves on.
        /// </summary>
        public AgentInformation WaitForAgent()
        {
            var reported = _agentInformation.Task;
            var exited = _process.WaitForExitAsync();
            if (Task.WhenAny(reported, exited, Task.Delay(TimeSpan.FromSeconds(90))).Result != reported)
            {
                throw new InvalidOperationException(_process.HasExited ? $"The agent exited with code {_process.ExitCode} before it reported its port." : "The agent did not report its port.");
            }

            return reported.Result;
        }

        /// <summary>
        /// Waits for the agent's port and opens the given contract on it.
        /// </summary>
        public T Connect<T>() where T : class
        {
            _channel = new Channel($"127.0.0.1:{WaitForAgent().Port}", ChannelCredentials.Insecure, Unlimited);
            return _channel.CreateGrpcService<T>();
        }

        public bool WaitForExit(TimeSpan timeout) => _process.WaitForExit(timeout);

        public void Dispose()
        {
            // Messages the agent sent without waiting may still be on their way.
            Task.Delay(300).Wait();
            if (_process != null && !_process.HasExited)
            {
                _process.Kill(true);
                _process.WaitForExit();
            }

            _resources.Dispose();
            _channel?.ShutdownAsync().Wait();
            _server.KillAsync().Wait();
        }

        private static string FindPwsh()
        {
            var tool = Path.Combine(GetSetting("ToolFolder"), "pwsh");
            return Environment.GetEnvironmentVariable("PWSH") ?? (File.Exists(tool) ? tool : "pwsh");
        }

        private static string GetSetting(string key)
        {
            return Path.GetFullPath(typeof(AgentProcess).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(m => m.Key == key).Value);
        }
    }
}
