using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using PowerShellUniversal;

namespace StandInServer
{
    /// <summary>
    /// The server's IClient, as far as the agents call it. A call to a member this class does not
    /// declare fails with NotSupportedException.
    /// </summary>
    public class ServerClient : DispatchProxy
    {
        private ServerState _state;

        public static IClient Create(ServerState state)
        {
            var client = Create<IClient, ServerClient>();
            ((ServerClient)(object)client)._state = state;
            return client;
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            var parameters = targetMethod.GetParameters().Select(m => m.ParameterType).ToArray();
            var method = typeof(ServerClient).GetMethod(targetMethod.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, parameters);
            if (method == null)
            {
                throw new NotSupportedException($"The stand-in server does not serve {targetMethod.Name}.");
            }

            try
            {
                return method.Invoke(this, args);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        public ValueTask Log(AgentLogMessage message)
        {
            _state.PrintLog(message);
            return default;
        }

        public ValueTask SetAgentInformation(AgentInformation agentInformation)
        {
            _state.AgentStarted?.Invoke(agentInformation);
            return default;
        }

        public ValueTask<Response<ExecutionEnvironment>> GetEnvironmentByName(StringRequest name)
        {
            var environment = _state.Environment.Environment;
            return new ValueTask<Response<ExecutionEnvironment>>(new Response<ExecutionEnvironment>(environment.Name.Equals(name.Value, StringComparison.OrdinalIgnoreCase) ? environment : null));
        }

        public ValueTask<Response<EnvironmentConfig>> GetEnvironmentConfig(ExecutionEnvironment environment)
        {
            return new ValueTask<Response<EnvironmentConfig>>(new Response<EnvironmentConfig>(_state.Environment));
        }

        public ValueTask<Response<string>> ResourceRequest(ResourceRequest resourceRequest)
        {
            return new ValueTask<Response<string>>(new Response<string>(_state.Resources.Handle(resourceRequest.RequestType, resourceRequest.ResourceType, resourceRequest.Id, resourceRequest.Body)));
        }
    }
}
