using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// An endpoint the server registers for a session's page: its script and variables.
    /// </summary>
    [DataContract]
    public class RegisterEndpoint
    {
        [DataMember(Order = 1)]
        public string EndpointId { get; set; }
        [DataMember(Order = 2)]
        public string SessionId { get; set; }
        [DataMember(Order = 3)]
        public string PageId { get; set; }
        [DataMember(Order = 4)]
        public string Content { get; set; }
        [DataMember(Order = 5)]
        public List<KeyValue> Variables { get; set; }
    }
}
