/*
 * Service contract for dashboard traffic: websocket messages with or without a string reply, agent
 * information, startup error and completion signals, session timeouts, and error, info and warning
 * logging. Log and error text is carried in StringRequest wrappers.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace PowerShellUniversal
{
    [ServiceContract()]
    public interface IDashboardClient
    {
        ValueTask SendWebsocket(DashboardWebsocketMessage message);

        ValueTask<StringRequest> SendWebsocketWithResult(DashboardWebsocketMessage message);

        ValueTask SetAgentInfo(AgentInformation agentInformation);

        ValueTask StartupError(StringRequest message);

        ValueTask LogError(StringRequest logMessage);

        ValueTask LogInfo(StringRequest logMessage);

        ValueTask LogWarning(StringRequest logMessage);

        ValueTask StartupComplete();

        ValueTask SessionTimedOut(SessionTimedOut sessionTimedOut);
    }
}
