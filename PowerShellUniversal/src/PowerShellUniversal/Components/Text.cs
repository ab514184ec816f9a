/*
 * Base text component whose content and formatting switches are XML attributes. Title and
 * Paragraph derive from it and override only Type, so any attribute added here also reaches them.
 */
using System.Xml.Serialization;

namespace PowerShellUniversal.Components
{
    public class Text : PageComponent
    {
        [XmlAttribute]
        public string Value { get; set; }
        [XmlAttribute]
        public bool Code { get; set; }
        [XmlAttribute]
        public bool Copyable { get; set; }
        [XmlAttribute]
        public bool Ellipsis { get; set; }
        [XmlAttribute]
        public bool Keyboard { get; set; }
        [XmlAttribute]
        public bool Marked { get; set; }
        [XmlAttribute]
        public bool Bold { get; set; }
        [XmlAttribute]
        public bool Italic { get; set; }
        /// <summary>
        /// Serialized under the attribute name type, which keeps it apart from the Type property
        /// inherited from PageComponent.
        /// </summary>
        [XmlAttribute("type")]
        public string TextType { get; set; }
        [XmlAttribute]
        public bool Underline { get; set; }
        [XmlAttribute]
        public string ContentType { get; set; }
        public override string Type => "Text";
    }
}
