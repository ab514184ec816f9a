/*
 * Service contract for reporting an agent's information and log messages, where each call returns
 * a ValueTask.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace PowerShellUniversal
{
    [ServiceContract]
    public interface IAgent
    {
        ValueTask SetAgentInformation(AgentInformation agentInformation);
        ValueTask Log(AgentLogMessage logMessage);
    }
}
