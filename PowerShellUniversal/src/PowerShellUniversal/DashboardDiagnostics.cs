/*
 * Data contracts for a dashboard diagnostics snapshot: overall memory and CPU with a memory
 * history, the sessions with their pages and endpoints, and each endpoint's average execution
 * time. Every collection starts empty on construction, so a new snapshot can be filled without
 * null checks.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    public class DashboardDiagnostics
    {
        [DataMember(Order = 1)]
        public long Memory { get; set; }

        /// <summary>
        /// Declared as IEnumerable, so holders see a read-only sequence and must assign a new one
        /// to change it, even though it starts as a List.
        /// </summary>
        [DataMember(Order=2)]
        public IEnumerable<long> MemoryHistory { get; set; } = new List<long>();

        [DataMember(Order=3)]
        public long Cpu { get; set; }

        [DataMember(Order = 4)]
        public List<Session> Sessions { get; set; } = new List<Session>();

        [DataMember(Order = 5)]
        public List<DashboardEndpoint> Endpoints { get; set; } = new List<DashboardEndpoint>();
    }

    [DataContract]
    public class Session
    {
        [DataMember(Order = 1)]
        public string Id { get; set; }

        [DataMember(Order = 2)]
        public DateTime LastTouched { get; set; }

        [DataMember(Order = 3)]
        public string UserName { get; set; }

        [DataMember(Order = 4)]
        public List<DashboardEndpoint> Endpoints { get; set; } = new List<DashboardEndpoint>();
        [DataMember(Order = 5)]
        public List<string> Pages { get; set; } = new List<string>();
    }

    [DataContract]
    public class DashboardEndpoint
    {
        [DataMember(Order = 1)]
        public string Id { get; set; }

        [DataMember(Order = 2)]
        public int AverageExecutionTime { get; set; }
    }
}
