using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// Represents pipeline output from a PowerShell job.
    /// </summary>
    [DataContract]
    public class JobPipelineOutput : IModel
    {
        /// <summary>
        /// Id of the output
        /// </summary>
        [DataMember(Order = 1)]
        public long Id { get; set; }
        /// <summary>
        /// Object sent to the output pipeline.
        /// </summary>
        [DataMember(Order = 2)]
        public string Data { get; set; }
        /// <summary>
        /// The JSON Data for the output.
        /// </summary>
        [DataMember(Order = 3)]
        public string JsonData { get; set; }
        /// <summary>
        /// The associated job.
        /// </summary>
        [DataMember(Order = 4)]
        public Job Job { get; set; }
        /// <summary>
        /// File value
        /// </summary>
        [DataMember(Order = 5)]
        public PSUFile File { get; set; }
        /// <summary>
        /// FileId
        /// </summary>
        [DataMember(Order = 6)]
        public long? FileId { get; set; }
    }
}
