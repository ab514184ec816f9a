/*
 * Data-contract record of one changed path in git: whether it is a directory, its ChangeType and
 * FileStatus, and the commit id, committer and notes tied to the change.
 */
using System;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    public class GitChange
    {
        [DataMember(Order = 1)]
        public bool IsDirectory { get; set; }

        [DataMember(Order = 2)]
        public string Path { get; set; }

        [DataMember(Order = 3)]
        public ChangeType Type { get; set; }

        [DataMember(Order = 4)]
        public FileStatus Status { get; set; }

        [DataMember(Order = 5)]
        public string CommitId { get; set; }

        [DataMember(Order = 6)]
        public string Committer { get; set; }

        [DataMember(Order = 7)]
        public string Notes { get; set; }
    }
}
