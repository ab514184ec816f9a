using System;
using System.Linq;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// Raw output from a job.
    /// </summary>
    [DataContract]
    public class JobOutput : IModel
    {
        /// <summary>
        /// Id of the output
        /// </summary>
        [DataMember(Order = 1)] public long Id { get; set; }
        /// <summary>
        /// Raw message for the job.
        /// </summary>
        [DataMember(Order = 2)] public string Message { get; set; }
        /// <summary>
        /// The type of job output.
        /// </summary>
        [DataMember(Order = 3)] public JobOutputType Type { get; set; }
        /// <summary>
        /// Serialized object for a job output.
        /// </summary>
        [DataMember(Order = 4)] public string Data { get; set; }
        /// <summary>
        /// Job the output belongs to.
        /// </summary>
        [DataMember(Order = 5)] public Job Job { get; set; }
        /// <summary>
        /// Datetime for the output
        /// </summary>
        [DataMember(Order = 6)] public DateTime Timestamp { get; set; }

        /// <summary>
        /// Returns Data, the serialized object, not Message. This can be null when only Message was
        /// set.
        /// </summary>
        public override string ToString()
        {
            return this.Data;
        }
    }
}
