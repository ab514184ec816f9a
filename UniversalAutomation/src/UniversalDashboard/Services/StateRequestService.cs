using System.Collections.Concurrent;

namespace UniversalDashboard.Services
{
    /// <summary>
    /// The state of an element that a browser sent back, by the id of the request for it.
    /// </summary>
    public class StateRequestService
    {
        private readonly ConcurrentDictionary<string, string> _states = new ConcurrentDictionary<string, string>();

        public void Set(string requestId, string state)
        {
            _states[requestId] = state;
        }
    }
}
