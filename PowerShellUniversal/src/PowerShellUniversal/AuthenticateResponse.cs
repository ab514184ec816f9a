/*
 * Data contract for the outcome of an authentication attempt: a success flag, the user name, two
 * error message strings and the claims as one string.
 */
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    public class AuthenticateResponse
    {

        [DataMember(Order = 1)]
        public bool Success { get;set;}
        [DataMember(Order = 2)]
        public string UserName { get;set;}
        [DataMember(Order = 3)]
        public string ErrorMessage { get;set;}
        [DataMember(Order = 4)]
        public string InternalErrorMessage { get; set;}
        [DataMember(Order = 5)]
        public string Claims { get;set;}
    }
}
