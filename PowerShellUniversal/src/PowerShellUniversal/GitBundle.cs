/*
 * Data-contract record holding the bytes of a stored bundle together with its timestamp.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PowerShellUniversal
{
    [DataContract]
    public class GitBundle : IModel
    {
        [DataMember(Order = 1)]
        public long Id { get; set; }

        /// <summary>
        /// JsonIgnore keeps the bytes out of Json.NET output, while DataMember keeps them in the
        /// data contract.
        /// </summary>
        [DataMember(Order = 2)]
        [JsonIgnore]
        public byte[] Bundle { get; set; }

        [DataMember(Order = 3)]
        public DateTime BundleTimestamp { get; set; }
    }
}
