/*
 * Data-contract record of a stored file: its name, its raw bytes, and links to a JobParameter and
 * a JobPipelineOutput.
 */
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    public class PSUFile : IModel
    {
        [DataMember(Order = 1)]
        public long Id { get; set; }

        [DataMember(Order = 2)]
        public string FileName { get; set; }

        /// <summary>
        /// Has no JsonIgnore, unlike GitBundle.Bundle, so Json.NET output includes these bytes.
        /// </summary>
        [DataMember(Order = 3)]
        public byte[] Content { get; set; }

        [DataMember(Order = 4)]
        public JobParameter JobParameter { get; set; }

        [DataMember(Order = 5)]
        public JobPipelineOutput JobPipelineOutput { get; set; }
    }
}
