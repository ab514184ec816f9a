using System.Collections.Concurrent;
using PowerShellUniversal;
using UniversalDashboard.Execution;

namespace UniversalDashboard
{
    /// <summary>
    /// The app's way to its users' browsers: the server's client, and the connection each session
    /// is reached on.
    /// </summary>
    public class DashboardHubProxy
    {
        private readonly ConcurrentDictionary<string, string> _connections = new ConcurrentDictionary<string, string>();

        public DashboardHubProxy(IDashboardClient client, SessionManager sessionManager)
        {
        }

        public void SetConnectionId(string connectionId, string sessionId)
        {
            _connections[sessionId] = connectionId;
        }
    }
}
