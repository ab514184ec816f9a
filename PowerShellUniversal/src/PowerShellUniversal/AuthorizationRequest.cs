/*
 * Data contract pairing a claims principal and user info, both strings, with a list of
 * authorization scripts that starts empty.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    public class AuthorizationRequest
    {
        [DataMember(Order = 1)]
        public string ClaimsPrincipal { get;set;  }
        [DataMember(Order = 2)]
        public List<AuthorizationScript> Scripts { get; set; } =  new List<AuthorizationScript>();
        [DataMember(Order = 3)]
        public string UserInfo { get;set;}

    }
}
