/*
 * Target entry whose name, type, environment and run-as values are XML attributes, while
 * Parameters is written as a child element that holds one Parameter element per item.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PowerShellUniversal.Components
{
    public class Target
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public string Type { get; set; }
        [XmlAttribute]
        public string Environment { get; set; }
        [XmlAttribute]
        public string RunAs { get; set; }
        public List<Parameter> Parameters { get; set; }
    }
}
