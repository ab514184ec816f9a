/*
 * Holds per-page state: endpoints keyed by id, page variables and a last-touched UTC time set at
 * creation. CleanChildEndpoints walks an endpoint's Children recursively and removes every
 * descendant from Endpoints, depth first, while the starting endpoint itself stays.
 */
using System;
using System.Collections.Concurrent;
using Newtonsoft.Json;

namespace UniversalDashboard.Models
{
    public class PageState
    {
        public string Id { get; set; }

        public string ConnectionId { get; set; }

        public string SessionId { get; set; }

        public DateTime LastTouched { get; set; }

        public ConcurrentDictionary<string, AbstractEndpoint> Endpoints { get; set; }

        public ConcurrentDictionary<string, object> Variables { get; set; } = new ConcurrentDictionary<string, object>();
        public PageState()
        {
            Endpoints = new ConcurrentDictionary<string, AbstractEndpoint>();
            Variables = new ConcurrentDictionary<string, object>();
            LastTouched = DateTime.UtcNow;
        }

        public void CleanChildEndpoints(string endpointId, bool root = true)
        {
            // An id missing from Endpoints ends that branch of the walk.
            if (!Endpoints.ContainsKey(endpointId))
            {
                return;
            }

            foreach (var childEndpoint in Endpoints[endpointId].Children)
            {
                // An endpoint listing itself as a child is skipped, so the call does not recurse
                // into itself.
                if (childEndpoint == endpointId)
                {
                    continue;
                }

                // Grandchildren go first, because finding them needs the child's own entry, which
                // is removed next.
                CleanChildEndpoints(childEndpoint, false);

                AbstractEndpoint endpoint;
                Endpoints.TryRemove(childEndpoint, out endpoint);                
            }
        }
    }
}
