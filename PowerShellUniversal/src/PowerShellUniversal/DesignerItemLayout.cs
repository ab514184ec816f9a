/*
 * Data contract for one item's place in a grid layout, serialized to JSON under the short names i,
 * x, y, w and h.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [SerializerHint("New-UDItemLayout", null)]
    [DataContract]
    public class DesignerItemLayout
    {
        [JsonProperty("i")]
        [SerializerHint("Id", null)]
        [DataMember(Order = 1)]
        public string Id { get; set; }

        /// <summary>
        /// In JSON, Row goes out as "x", Column as "y", RowSpan as "w" and ColumnSpan as "h"; JSON
        /// read or written elsewhere must use these short names.
        /// </summary>
        [JsonProperty("x")]
        [SerializerHint("Row", null)]
        [DataMember(Order = 2)]
        public int Row { get; set; }

        [JsonProperty("y")]
        [SerializerHint("Column", null)]
        [DataMember(Order = 3)]
        public int Column { get; set; }

        [JsonProperty("w")]
        [SerializerHint("RowSpan", null)]
        [DataMember(Order = 4)]
        public int RowSpan { get; set; }

        [JsonProperty("h")]
        [SerializerHint("ColumnSpan", null)]
        [DataMember(Order = 5)]
        public int ColumnSpan { get; set; }
    }
}
