/*
 * Data-contract record pairing an agent's port and AgentType with its process id, serialized in
 * the stated member order.
 */
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    public class AgentInformation
    {
        [DataMember(Order = 1)]
        public int Port { get; set; }

        [DataMember(Order = 2)]
        public AgentType AgentType { get; set; }

        [DataMember(Order = 3)]
        public long ProcessId { get; set; }
    }
}
