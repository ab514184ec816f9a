using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// The server's version, as agents receive it. It is populated and read elsewhere.
    /// </summary>
    [DataContract]
    public class ServerInformation
    {
        [DataMember(Order = 1)]
        public string Version { get; set; }
        [DataMember(Order = 2)]
        public string BuildVersion { get; set; }
    }
}
