using System.Collections.Concurrent;
using PowerShellUniversal;
using UniversalDashboard.Interfaces;
using UniversalDashboard.Models;

namespace UniversalDashboard.Execution
{
    /// <summary>
    /// The endpoints an app has registered: those every session shares, and those registered
    /// while serving one session, which are kept on that session's page.
    /// </summary>
    public class EndpointService : IEndpointService
    {
        public EndpointService(IDashboardClient client)
        {
            SessionManager = new SessionManager();
        }

        public SessionManager SessionManager { get; }

        public IScheduledEndpointManager ScheduledEndpointManager { get; set; }

        public ConcurrentDictionary<string, AbstractEndpoint> Endpoints { get; } = new ConcurrentDictionary<string, AbstractEndpoint>();

        public void Register(AbstractEndpoint endpoint)
        {
            var page = GetPage(endpoint.SessionId, endpoint.PageId);
            (page?.Endpoints ?? Endpoints)[endpoint.Name] = endpoint;
        }

        /// <summary>
        /// Looks on the session's page first, then among the shared endpoints.
        /// </summary>
        public AbstractEndpoint Get(string id, string sessionId, string pageId)
        {
            if (GetPage(sessionId, pageId)?.Endpoints.TryGetValue(id, out var endpoint) == true)
            {
                return endpoint;
            }

            return Endpoints.TryGetValue(id, out endpoint) ? endpoint : null;
        }

        public void Unregister(string id, string sessionId, string pageId)
        {
            (GetPage(sessionId, pageId)?.Endpoints ?? Endpoints).TryRemove(id, out _);
        }

        private PageState GetPage(string sessionId, string pageId)
        {
            var session = string.IsNullOrEmpty(sessionId) ? null : SessionManager.GetSession(sessionId);
            return session?.Pages.GetOrAdd(pageId ?? string.Empty, id => new PageState { Id = id, SessionId = sessionId });
        }
    }
}
