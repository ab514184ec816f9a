using System;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// Represents value sent to Write-Host.
    /// </summary>
    [DataContract]
    public class JobWriteHost
    {
        /// <summary>
        /// Message sent to output.
        /// </summary>
        [DataMember(Order = 1)] public string Message { get; set; }
        /// <summary>
        /// Type of host output.
        /// </summary>
        [DataMember(Order = 2)] public JobOutputType Type { get; set; }
        /// <summary>
        /// Data attached to the host output.
        /// </summary>
        [DataMember(Order = 3)] public string Data { get; set; }
        /// <summary>
        /// Write a new line afterwards
        /// </summary>
        [DataMember(Order = 4)] public bool NewLine { get; set; }
    }
}
