/*
 * Data contract for one authorization script: its script string, name and numeric Id, in that
 * serialized order.
 */
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    public class AuthorizationScript
    {
        [DataMember(Order = 1)]
        public string Script { get;set;}
        [DataMember(Order = 2)]
        public string Name { get;set;}
        [DataMember(Order = 3)]
        public long Id { get;set;}
    }
}
