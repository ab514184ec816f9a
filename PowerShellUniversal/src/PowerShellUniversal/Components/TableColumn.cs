/*
 * One table column for XML serialization: every property except Button is written as an attribute
 * named after the property, while Button becomes a child element.
 */
using System.Xml.Serialization;

namespace PowerShellUniversal.Components
{
    public class TableColumn
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public string PropertyName { get; set; }
        [XmlAttribute]
        public string Type { get; set; }
        [XmlAttribute]
        public bool Sortable { get; set; }
        [XmlAttribute]
        public string Align { get; set; }
        public Button Button { get; set; }
        [XmlAttribute]
        public string DateTimeFormat { get; set; }
    }
}
