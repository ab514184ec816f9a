using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// A JobLog
    /// </summary>
    [DataContract]
    public class JobLog : IModel
    {
        /// <summary>
        /// Id of the log
        /// </summary>
        [DataMember(Order = 1)] public long Id { get; set; }
        /// <summary>
        /// The log output
        /// </summary>
        [DataMember(Order = 2)] public string Log { get; set; }
        /// <summary>
        /// Flag for whether the log is a JObject
        /// </summary>
        [DataMember(Order = 3)] public bool Json { get; set; }
    }
}
