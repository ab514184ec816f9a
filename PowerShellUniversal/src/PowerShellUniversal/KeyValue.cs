/*
 * A string pair for data-contract serialization, where the DataMember orders write Key before
 * Value.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PowerShellUniversal
{
    [DataContract]
    public class KeyValue
    {
        [DataMember(Order = 1)]        
        public string Key { get; set;  }

        [DataMember(Order = 2)]        
        public string Value { get; set; }
    }
}
