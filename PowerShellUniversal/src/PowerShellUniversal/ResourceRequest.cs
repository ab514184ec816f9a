using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// A request for information about a resource
    /// </summary>
    [DataContract]
    public class ResourceRequest
    {
        /// <summary>
        /// The Id of the request
        /// </summary>
        [DataMember(Order = 4)]
        public long Id { get; set; }
        /// <summary>
        /// The body of the request
        /// </summary>
        [DataMember(Order = 1)]
        public string Body { get; set; }
        /// <summary>
        /// The type of the resource
        /// </summary>
        [DataMember(Order = 2)] public string ResourceType { get; set; }
        /// <summary>
        /// The type of request.
        /// </summary>
        [DataMember(Order = 3)] public RequestType RequestType { get; set; }
    }
}
