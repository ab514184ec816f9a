using System;
using System.Linq;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// A report from the PowerShell Universal Healthcheck routine
    /// </summary>
    [DataContract]
    public class HealthCheck : IModel
    {
        /// <summary>
        /// Id of the health check
        /// </summary>
        [DataMember(Order = 1)]
        public long Id { get; set; }
        /// <summary>
        /// The Timestamp of the event
        /// </summary>
        [DataMember(Order = 2)]
        public DateTime TimeStamp { get; set; }
        /// <summary>
        /// The Health Check name
        /// </summary>
        [DataMember(Order = 3)]
        public string Name { get; set; }
        /// <summary>
        /// The health check level
        /// </summary>
        [DataMember(Order = 4)]
        public HealthCheckLevel Status { get; set; }
        /// <summary>
        /// The Health Check message.
        /// </summary>
        [DataMember(Order = 5)]
        public string Message { get; set; }
        /// <summary>
        /// The Computer Name
        /// </summary>
        [DataMember(Order = 6)]
        public string Computer { get; set; }
        /// <summary>
        /// A flag showing whether the entry is current
        /// </summary>
        [DataMember(Order = 7)]
        public bool Current { get; set; }
    }
}
