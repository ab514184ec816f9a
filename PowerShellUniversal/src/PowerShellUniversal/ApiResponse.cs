/*
 * Data-contract reply whose defaults are status 200, content type text/plain, an empty byte array
 * and empty cookie and header lists, so a new instance already describes an empty plain-text
 * success.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    public class ApiResponse
    {
        [DataMember(Order = 1)]
        public int StatusCode { get; set; } = 200;

        [DataMember(Order = 2)]
        public string Body { get; set;}
        
        [DataMember(Order = 3)]
        public List<KeyValue> Cookies { get; set; } = new List<KeyValue>();

        [DataMember(Order = 4)]
        public byte[] Data { get; set; } = new byte[0];

        [DataMember(Order = 5)]
        public string ContentType { get; set; } = "text/plain";

        [DataMember(Order = 6)]
        public List<KeyValue> Headers { get; set; } = new List<KeyValue>();

        /// <summary>
        /// Starts null, as Body does.
        /// </summary>
        [DataMember(Order = 7)]
        public ApiFile File { get; set; }
    }
}
