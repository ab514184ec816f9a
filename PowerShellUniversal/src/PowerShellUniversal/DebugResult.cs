/*
 * Data contract reporting debug output together with the process and runspace Ids it came from.
 */
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    public class DebugResult
    {
        [DataMember(Order = 1)]
        public int ProcessId { get; set; }

        [DataMember(Order = 2)]
        public int RunspaceId { get; set; }

        [DataMember(Order = 3)]
        public string Output { get; set; }
    }
}
