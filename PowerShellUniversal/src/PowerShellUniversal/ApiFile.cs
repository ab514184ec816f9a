/*
 * Data-contract record for one file: its bytes plus its file name, content type and content
 * disposition, serialized in the declared Order.
 */
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract()]
    public class ApiFile
    {
        [DataMember(Order = 1)]
        public byte[] Data { get; set; }

        [DataMember(Order = 2)]
        public string FileName { get; set; }

        [DataMember(Order = 3)]
        public string ContentType { get; set; }

        [DataMember(Order = 4)]
        public string ContentDisposition { get; set; }
    }
}
