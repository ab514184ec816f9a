/*
 * Data contract that pairs a claims principal with a dashboard, for the case of a session that has
 * timed out.
 */
using System.Runtime.Serialization;
using System.Security.Principal;

namespace PowerShellUniversal 
{
    [DataContract]
    public class SessionTimedOut
    {
        [DataMember(Order = 1)]
        public Security.ClaimsPrincipal ClaimsPrincipal { get; set; }

        [DataMember(Order = 2)]
        public Dashboard Dashboard { get; set; }
    }
}
