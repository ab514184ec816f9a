/*
 * Data contract reporting a runspace by numeric Id, with its availability and state as plain
 * strings.
 */
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    public class ChildRunspace
    {
        [DataMember(Order = 1)]
        public long Id { get; set; }
        
        [DataMember(Order = 2)]
        public string Availability { get; set; }
        
        [DataMember(Order = 3)]
        public string State { get; set; }
    }
}
