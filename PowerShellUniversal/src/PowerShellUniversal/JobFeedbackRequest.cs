using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// A request to send feedback to the API
    /// </summary>
    [DataContract]
    public class JobFeedbackRequest
    {
        /// <summary>
        /// The feedback to send
        /// </summary>
        [DataMember(Order = 1)] public string Message { get; set; }
        /// <summary>
        /// Flag for whether the response should be secure.
        /// </summary>
        [DataMember(Order = 2)] public bool Secure { get; set; }
    }
}
