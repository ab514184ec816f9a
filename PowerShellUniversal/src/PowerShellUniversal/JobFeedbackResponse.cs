using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// User's response to feedback.
    /// </summary>
    [DataContract]
    public class JobFeedbackResponse
    {
        /// <summary>
        /// The response to the feedback. Will be null if the prompt timed out.
        /// </summary>
        [DataMember(Order = 1)] public string Response { get; set; }
        /// <summary>
        /// A flag that the user is canceling the job.
        /// </summary>
        [DataMember(Order = 2)] public bool Cancel { get; set; }
    }
}
