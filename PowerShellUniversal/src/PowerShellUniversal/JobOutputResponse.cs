using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// Information about job output
    /// </summary>
    [DataContract]
    public class JobOutputResponse
    {
        /// <summary>
        /// The type of response
        /// </summary>
        [DataMember(Order = 1)] public string Type { get; set; }
        /// <summary>
        /// The data of the response
        /// </summary>
        [DataMember(Order = 2)] public string Data { get; set; }
    }
}
