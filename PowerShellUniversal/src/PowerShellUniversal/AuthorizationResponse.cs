/*
 * Data contract returning valid roles, in a list that starts empty, plus an internal error message
 * string.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    public class AuthorizationResponse
    {
        [DataMember(Order = 1)]
        public List<string> ValidRoles { get; set;} = new List<string>();
        [DataMember(Order = 2)]
        public string InternalErrorMessage { get; set; }
    }
}
