using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Security
{
    /// <summary>
    /// A signed-in user as it travels between the server and its agents, over gRPC and as JSON.
    /// </summary>
    [DataContract]
    public class ClaimsPrincipal
    {
        [DataMember(Order = 1)]
        public ClaimsIdentity Identity { get; set; }

        [DataMember(Order = 2)]
        public List<Claim> Claims { get; set; } = new List<Claim>();
    }

    [DataContract]
    public class ClaimsIdentity
    {
        [DataMember(Order = 1)]
        public string Name { get; set; }
    }

    [DataContract]
    public class Claim
    {
        [DataMember(Order = 1)]
        public string Type { get; set; }

        [DataMember(Order = 2)]
        public string Value { get; set; }
    }
}
