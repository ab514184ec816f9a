using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// A script parameter
    /// </summary>
    [DataContract]
    public class JobParameterRequest
    {
        /// <summary>
        /// Name of the attribute.
        /// </summary>
        [DataMember(Order = 1)] public string Name { get; set; }
        /// <summary>
        /// Value of the attribute.
        /// </summary>
        [DataMember(Order = 2)] public string Value { get; set; }
        /// <summary>
        /// Type of attribute.
        /// </summary>
        [DataMember(Order = 3)] public string Type { get; set; }
        /// <summary>
        /// Vault of the attribute.
        /// </summary>
        [DataMember(Order = 4)] public string Vault { get; set; }
    }
}
