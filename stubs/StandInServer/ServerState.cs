using System;
using System.IO;
using System.Threading.Tasks;
using PowerShellUniversal;

namespace StandInServer
{
    /// <summary>
    /// What the stand-in server holds while a command runs: where it prints, the environment it
    /// hands to agents, and who waits for an agent to report.
    /// </summary>
    public class ServerState
    {
        public ServerState(TextWriter output)
        {
            Output = output;
        }

        public TextWriter Output { get; }

        public EnvironmentConfig Environment { get; set; } = new EnvironmentConfig { Environment = new ExecutionEnvironment("default") };

        public Action<AgentInformation> AgentStarted { get; set; }

        public ResourceStore Resources { get; } = new ResourceStore();

        public IClient CreateClient() => ServerClient.Create(this);

        public void Print(string line)
        {
            lock (Output)
            {
                Output.WriteLine(line);
            }
        }

        public void PrintLog(AgentLogMessage message)
        {
            Resources.Logging.Add(new LogEntry { Message = message.Message, Level = message.Level.ToString(), Feature = message.Feature, Resource = message.Resource, Scope = message.Scope, TimeStamp = message.TimeStamp });
            Print($"log {message.Level} {message.Feature}: {message.Message?.TrimEnd()}");
        }
    }

    /// <summary>
    /// The calls every agent makes to report itself and log.
    /// </summary>
    public class AgentCallbacks : IAgent
    {
        private readonly ServerState _state;

        public AgentCallbacks(ServerState state)
        {
            _state = state;
        }

        public ValueTask SetAgentInformation(AgentInformation agentInformation)
        {
            _state.AgentStarted?.Invoke(agentInformation);
            return default;
        }

        public ValueTask Log(AgentLogMessage logMessage)
        {
            _state.PrintLog(logMessage);
            return default;
        }
    }
}
