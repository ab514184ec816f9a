using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// Information about modules installed
    /// </summary>
    [DataContract]
    public class Modules
    {
        /// <summary>
        /// The environment modules are installed in.
        /// </summary>
        [DataMember(Order = 1)]
        public string Environment { get; set; }
        /// <summary>
        /// Modules installed
        /// </summary>
        [DataMember(Order = 2)]
        public List<Module> InstalledModules { get; set; }
    }
}
