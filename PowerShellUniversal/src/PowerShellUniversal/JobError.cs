using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// Represents and error that occurred while running a Job.
    /// </summary>
    [DataContract]
    public class JobError
    {
        /// <summary>
        /// The Error Message.
        /// </summary>
        [DataMember(Order = 1)] public string Message { get; set; }
        /// <summary>
        /// The stack trace of the error.
        /// </summary>
        [DataMember(Order = 2)] public string StackTrace { get; set; }
    }
}
