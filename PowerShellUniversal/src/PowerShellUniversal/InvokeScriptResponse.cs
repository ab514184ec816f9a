using System;
using System.Runtime.Serialization;
namespace PowerShellUniversal
{
    /// <summary>
    /// Response to the ExecuteScript method
    /// </summary>
    [DataContract]
    public class InvokeScriptResponse
    {
        /// <summary>
        /// Id of the created job.
        /// </summary>
        [DataMember(Order = 1)] public long JobId { get; set; }
        /// <summary>
        /// ResultType of operation
        /// </summary>
        [DataMember(Order = 2)] public ResponseType ResultType { get; set; }
        /// <summary>
        /// RunId of the job. This can be used to monitor its progress.
        /// <seealso cref="Job.RunId"/>
        /// </summary>
        [DataMember(Order = 3)]
        public Guid? RunId { get; set; }
    }
}
