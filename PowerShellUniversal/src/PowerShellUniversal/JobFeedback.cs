using System.Linq;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// Feedback provided to a running job.
    /// </summary>
    [DataContract]
    public class JobFeedback : IModel
    {
        /// <summary>
        /// Id of the feedback response
        /// </summary>
        [DataMember(Order = 1)]
        public long Id { get; set; }
        /// <summary>
        /// Response from a user for feedback.
        /// </summary>
        [DataMember(Order = 2)]
        public string Data { get; set; }
        /// <summary>
        /// Feedback provided to a user inside a running script.
        /// </summary>
        [DataMember(Order = 3)]
        public string Message { get; set; }
        /// <summary>
        /// Flag for whether the response and feedback are complete and data is ready.
        /// </summary>
        [DataMember(Order = 4)]
        public bool Complete { get; set; }
        /// <summary>
        /// The creator of the feedback.
        /// </summary>
        [DataMember(Order = 5)]
        public Identity Identity { get; set; }
        /// <summary>
        /// Associated job.
        /// </summary>
        [DataMember(Order = 6)]
        public Job Job { get; set; }
        /// <summary>
        /// A flag for whether the feedback is secure.
        /// </summary>
        [DataMember(Order = 7)]
        public bool Secure { get; set; }
    }
}
