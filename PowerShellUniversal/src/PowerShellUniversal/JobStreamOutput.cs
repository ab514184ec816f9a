using System;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// Used to communciate job streaming output
    /// </summary>
    [DataContract]
    public class JobStreamOutput
    {
        /// <summary>
        /// The output type
        /// </summary>
        [DataMember(Order = 1)]
        public JobOutputType Type { get; set; }
        /// <summary>
        /// The serialized data
        /// </summary>
        [DataMember(Order = 2)]
        public string Data { get; set; }
        /// <summary>
        /// The timestamp of the output
        /// </summary>
        [DataMember(Order = 3)]
        public DateTime Timestamp { get; set; }
    }
}
