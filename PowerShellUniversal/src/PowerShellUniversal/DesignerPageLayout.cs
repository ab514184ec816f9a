/*
 * Data contract that holds one list of item layouts for each of five sizes, named lg, md, sm, xs
 * and xxs in JSON. The SerializerHint names give the longer size words for the same lists.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PowerShellUniversal
{
    [SerializerHint("New-UDPageLayout", null)]
    [DataContract]
    public class DesignerPageLayout
    {
        /// <summary>
        /// Each list starts empty and is separate for every instance, so code can add items to any
        /// size without first checking for null.
        /// </summary>
        [JsonProperty("lg")]
        [SerializerHint("Large", null)]
        [DataMember(Order = 1)]
        public List<DesignerItemLayout> Large { get; set; } = new List<DesignerItemLayout>();

        [JsonProperty("md")]
        [SerializerHint("Medium", null)]
        [DataMember(Order = 2)]
        public List<DesignerItemLayout> Medium { get; set; } = new List<DesignerItemLayout>();

        [JsonProperty("sm")]
        [SerializerHint("Small", null)]
        [DataMember(Order = 3)]
        public List<DesignerItemLayout> Small { get; set; } = new List<DesignerItemLayout>();

        [JsonProperty("xs")]
        [SerializerHint("ExtraSmall", null)]
        [DataMember(Order = 4)]
        public List<DesignerItemLayout> ExtraSmall { get; set; } = new List<DesignerItemLayout>();

        [JsonProperty("xxs")]
        [SerializerHint("ExtraExtraSmall", null)]
        [DataMember(Order = 5)]
        public List<DesignerItemLayout> ExtraExtraSmall { get; set; } = new List<DesignerItemLayout>();
    }
}
