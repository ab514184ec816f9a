using System;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// Request for a secret value
    /// </summary>
    [DataContract]
    public class SecretRequest
    {
        /// <summary>
        /// Name of the variable
        /// </summary>
        [DataMember(Order = 1)]
        public string Name { get; set; }
        /// <summary>
        /// Roles for the connection
        /// </summary>
        [DataMember(Order = 2)]
        public string[] Roles { get; set; }
        /// <summary>
        /// The environment to get the secret for.
        /// </summary>
        [DataMember(Order = 3)]
        public string Environment { get; set; }
    }
}
