/*
 * Data-contract message for one HTTP-style request: URL, method, headers, cookies, parameters,
 * variables, body bytes, files, content type, roles and a principal string. Collection members
 * start as empty lists, while Data and Roles start as null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    public class ApiRequest
    {
        /// <summary>
        /// Order fixes each member's place in data-contract serialization. Keep the existing
        /// numbers and give a new member the next free one, 14 here.
        /// </summary>
        [DataMember(Order = 1)]
        public long Id { get; set; }

        [DataMember(Order = 2)]
        public ICollection<KeyValue> Variables { get; set; } = new List<KeyValue>();

        /// <summary>
        /// Typed as IEnumerable, unlike the other collections, so callers can't add to it through
        /// this property without a cast.
        /// </summary>
        [DataMember(Order = 3)]
        public IEnumerable<ApiFile> Files { get; set; } = new List<ApiFile>();

        [DataMember(Order = 4)]
        public string Url { get; set; }

        [DataMember(Order = 5)]
        public ICollection<KeyValue> Headers { get; set; } = new List<KeyValue>();

        [DataMember(Order = 6)]
        public byte[] Data { get; set; }

        [DataMember(Order = 7)]
        public int ErrorAction { get; set; }

        [DataMember(Order = 8)]
        public ICollection<KeyValue> Parameters { get; set; } = new List<KeyValue>();

        [DataMember(Order = 9)]
        public string Method { get; set; }

        [DataMember(Order = 10)]
        public ICollection<KeyValue> Cookies { get; set; } = new List<KeyValue>();

        [DataMember(Order = 11)]
        public string ClaimsPrincipal { get; set; }

        [DataMember(Order = 12)]
        public string ContentType { get; set; }

        [DataMember(Order = 13)]
        public string[] Roles { get; set; }
    }
}
