/*
 * Data-contract message carrying a user name, password and script text along with lists of
 * variables, headers and cookies. The lists start empty rather than null, so callers can add to
 * them directly.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract()]
    public class AuthenticateRequest
    {
        [DataMember(Order = 1)]
        public string UserName { get; set; }

        [DataMember(Order = 2)]
        public string Password { get; set; }

        [DataMember(Order = 3)]
        public string Script { get; set; }

        [DataMember(Order = 4)]
        public List<Variable> Variables { get; set; } = new List<Variable>();

        [DataMember(Order = 5)]
        public List<KeyValue> Headers { get; set; } = new List<KeyValue>();

        [DataMember(Order = 6)]
        public List<KeyValue> Cookies { get; set; } = new List<KeyValue>();
    }
}
