using System.Linq;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// Represents progress output from a PowerShell job.
    /// </summary>
    [DataContract]
    public class JobProgress
    {
        /// <summary>
        /// Activity name
        /// </summary>
        [DataMember(Order = 1)] public string Activity { get; set; }
        /// <summary>
        /// The current operation
        /// </summary>
        [DataMember(Order = 2)] public string CurrentOperation { get; set; }
        /// <summary>
        /// Current percentage complete
        /// </summary>
        [DataMember(Order = 3)] public int PercentComplete { get; set; }
        /// <summary>
        /// Seconds remaining
        /// </summary>
        [DataMember(Order = 4)] public int SecondsRemaining { get; set; }
        /// <summary>
        /// Status description
        /// </summary>
        [DataMember(Order = 5)] public string StatusDescription { get; set; }
    }
}
