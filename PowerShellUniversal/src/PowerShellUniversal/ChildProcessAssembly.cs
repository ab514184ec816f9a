/*
 * Data contract describing an assembly by its name, version and path, serialized in that member
 * order.
 */
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    public class ChildProcessAssembly
    {
        [DataMember(Order = 1)]
        public string Name { get; set; }
        [DataMember(Order = 2)]
        public string Version { get; set; }
        [DataMember(Order = 3)]
        public string Path { get; set; }
    }
}
