using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// Carries no DataMember attributes, so data-contract serialization writes none of its
    /// properties.
    /// </summary>
    [DataContract]
    public class RegisterEndpoint
    {
        public string EndpointId { get; set; }
        public string SessionId { get; set; }
        public string PageId { get; set; }
        public string Content { get; set; }
        public List<KeyValue> Variables { get; set; }
    }
}
