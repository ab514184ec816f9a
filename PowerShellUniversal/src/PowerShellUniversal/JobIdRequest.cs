using System;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// A request for an Id parameter
    /// </summary>
    [DataContract]
    public class JobIdRequest
    {
        /// <summary>
        /// The Id value
        /// </summary>
        [DataMember(Order = 1)]
        public long Id { get; set; }

        /// <summary>
        /// Empty constructor
        /// </summary>
        public JobIdRequest()
        {
            
        }
        /// <summary>
        /// Id Constructor
        /// </summary>
        public JobIdRequest(long value)
        {
            // Only Id is set. RunId keeps its default, so GetId will return this Id whenever it is
            // non-zero.
            this.Id = value;
        }

        /// <summary>
        /// Implicitly converts a RequestId to a long
        /// </summary>
        public static implicit operator long(JobIdRequest value) => value.Id;

        /// <summary>
        /// Implicitly converts a long to a RequestId
        /// </summary>
        public static implicit operator JobIdRequest(long value) => new JobIdRequest(value);

        /// <summary>
        /// GUID Constructor
        /// </summary>
        public JobIdRequest(Guid value)
        {
            // Only RunId is set. Id stays 0, which makes GetId fall through to the GUID.
            this.RunId = value;
        }

        /// <summary>
        /// Implicitly converts a RequestId to a GUID
        /// </summary>
        public static implicit operator Guid(JobIdRequest value) => value.RunId;

        /// <summary>
        /// Implicitly converts a GUID to a RequestId
        /// </summary>
        public static implicit operator JobIdRequest(Guid value) => new JobIdRequest(value);

        /// <summary>
        /// Gets the Id or Run Id as a string
        /// </summary>
        public string GetId()
        {
            // Id wins whenever it is non-zero. A request built from a GUID has Id 0, so its RunId
            // string is returned instead. If a request sets both, the RunId is ignored here.
            if (this.Id != 0)
            {
                return this.Id.ToString();
            }
            // Guid.ToString uses the default "D" format, for example
            // "xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx".
            return this.RunId.ToString();
        }
        /// <summary>
        /// Request based on GUID
        /// </summary>
        [DataMember(Order = 2)]
        public Guid RunId { get; set; }
    }
}
