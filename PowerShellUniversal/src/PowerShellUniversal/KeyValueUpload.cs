using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// Upload object with a named value
    /// </summary>
    [DataContract]
    public class KeyValueUpload
    {
        /// <summary>
        /// Name for the value
        /// </summary>
        [DataMember(Order = 1)] 
        public string Name { get; set; }
        /// <summary>
        /// The upload
        /// </summary>
        [DataMember(Order = 2)] 
        public Upload Value { get; set; }
    }
}
