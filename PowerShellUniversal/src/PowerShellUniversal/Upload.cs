/*
 * Describes an uploaded file by ID, name, file path, timestamp and content type. The bytes stay on
 * disk and are read from FileName whenever they are needed.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PowerShellUniversal
{
    [DataContract]
    public class Upload : IModel
    {
        [DataMember(Order = 1)]
        public long Id { get; set; }

        [DataMember(Order = 2)]
        public string UploadId { get; set; }

        [DataMember(Order = 3)]
        public string Name { get; set; }

        [DataMember(Order = 4)]
        public string FileName { get; set; }

        [DataMember(Order = 5)]
        public DateTime TimeStamp { get; set; }

        [DataMember(Order = 6)]
        public string ContentType { get; set; }

        public string Type => ContentType;

        [JsonIgnore]
        public string Data => Convert.ToBase64String(RawData);

        /// <summary>
        /// Every read of RawData or Data loads the whole file again, and a missing file throws.
        /// JsonIgnore keeps both out of Newtonsoft serialization, although ToString still includes
        /// Data.
        /// </summary>
        [JsonIgnore]
        public byte[] RawData => File.ReadAllBytes(FileName);

        /// <summary>
        /// JSON with the keys data, name and type.
        /// </summary>
        public override string ToString()
        {
            return JsonConvert.SerializeObject(new { data = Data, name = Name, type = Type });
        }
    }
}
