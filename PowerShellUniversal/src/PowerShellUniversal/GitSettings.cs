/*
 * Data-contract settings for git synchronization: remote, branch, credentials, sync behavior,
 * mode, interval, proxy URL, an external-git flag, and a stored bundle with its timestamp and
 * path.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PowerShellUniversal
{
    [DataContract]
    public class GitSettings : IModel
    {
        [DataMember(Order = 1)]
        public long Id { get; set; }

        [DataMember(Order = 2)]
        public string Remote { get; set; }

        [DataMember(Order = 3)]
        public string Branch { get; set; }

        [DataMember(Order = 4)]
        public GitSyncBehavior SyncBehavior { get; set; }

        /// <summary>
        /// Obsolete only raises warnings in code that reads or writes this member; DataMember still
        /// keeps it in the serialized form, so Order 5 stays taken.
        /// </summary>
        [DataMember(Order = 5)]
        [Obsolete]
        public GitInitBehavior InitBehavior { get; set; }

        [DataMember(Order = 6)]
        public string UserName { get; set; }

        [DataMember(Order = 7)]
        public string Password { get; set; }

        /// <summary>
        /// Defaults to 1 when the object is constructed.
        /// </summary>
        [DataMember(Order = 8)]
        public int Interval { get; set; } = 1;

        [DataMember(Order = 9)]
        public bool ExternalGit { get; set; }

        [DataMember(Order = 10)]
        [Obsolete]
        public bool ManualMode { get; set; }

        [DataMember(Order = 11)]
        public string ProxyUrl { get; set; }

        [DataMember(Order = 12)]
        public GitMode Mode { get; set; }

        /// <summary>
        /// Left out of Json.NET output by JsonIgnore but still part of the data contract, as with
        /// GitBundle.Bundle.
        /// </summary>
        [DataMember(Order = 13)]
        [JsonIgnore]
        public byte[] Bundle { get; set; }

        [DataMember(Order = 14)]
        public DateTime BundleTimestamp { get; set; }

        [DataMember(Order = 15)]
        public string BundlePath { get; set; }
    }
}
