/*
 * A name and value pair stored as XML attributes named name and value, in lowercase unlike the
 * property names.
 */
using System.Xml.Serialization;

namespace PowerShellUniversal.Components
{
    public class Parameter
    {
        [XmlAttribute("name")]
        public string Name { get; set; }
        [XmlAttribute("value")]
        public string Value { get; set; }
    }
}
