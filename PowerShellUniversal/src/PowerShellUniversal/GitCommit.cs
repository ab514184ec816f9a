/*
 * Data-contract record of a commit: its sha, author, message, timestamp and the GitChange entries
 * it holds.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    public class GitCommit
    {
        [DataMember(Order = 1)]
        public string Sha { get; set; }

        [DataMember(Order = 2)]
        public string Author { get; set; }

        [DataMember(Order = 3)]
        public string Message { get; set; }

        [DataMember(Order = 4)]
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Has no initializer, so it is null until assigned.
        /// </summary>
        [DataMember(Order = 5)]
        public List<GitChange> Changes { get; set; }

    }
}
