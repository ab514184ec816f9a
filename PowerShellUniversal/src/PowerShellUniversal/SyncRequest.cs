using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// Request to sync a repository
    /// </summary>
    [DataContract]
    public class SyncRequest
    {
        /// <summary>
        /// Reset the repository to the latest commit if true and the repository is associated with a Git Repository
        /// </summary>
        [DataMember(Order = 0)]
        public bool Reset { get; set; }
        /// <summary>
        /// The file name that was changed.
        /// </summary>
        [DataMember(Order = 1)]
        public string File { get; set; }
    }
}
