using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using UniversalDashboard.Models;

namespace UniversalDashboard.Execution
{
    /// <summary>
    /// The sessions of an app's users, each with the pages it has open.
    /// </summary>
    public class SessionManager
    {
        public ConcurrentDictionary<string, DashboardSession> Sessions { get; } = new ConcurrentDictionary<string, DashboardSession>();

        /// <summary>
        /// Starts the session, or touches it when it already runs, and opens the page in it. The app
        /// token and API address are the server's; the agent keeps neither.
        /// </summary>
        public void StartSession(string sessionId, string pageId, Security.ClaimsPrincipal claimsPrincipal, string appToken, string apiUrl)
        {
            var session = Sessions.GetOrAdd(sessionId, id => new DashboardSession { Id = id });
            session.ClaimsPrincipal = claimsPrincipal;
            session.LastTouched = DateTime.UtcNow;
            session.Pages.GetOrAdd(pageId ?? string.Empty, id => new PageState { Id = id, SessionId = sessionId });
        }

        public DashboardSession GetSession(string sessionId)
        {
            return Sessions.TryGetValue(sessionId, out var session) ? session : null;
        }

        public bool SessionExists(string sessionId)
        {
            return sessionId != null && Sessions.ContainsKey(sessionId);
        }
    }

    public class DashboardSession
    {
        public string Id { get; set; }

        public Security.ClaimsPrincipal ClaimsPrincipal { get; set; }

        public DateTime LastTouched { get; set; }

        public ConcurrentDictionary<string, PageState> Pages { get; } = new ConcurrentDictionary<string, PageState>();

        public IEnumerable<AbstractEndpoint> GetEndpoints()
        {
            return Pages.Values.SelectMany(m => m.Endpoints.Values);
        }
    }
}
