/*
 * A name and type pair, both stored as XML attributes named after the properties.
 */
using System.Xml.Serialization;

namespace PowerShellUniversal.Components
{
    public class Variable
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public string Type { get; set; }
    }
}
