/*
 * Tag page component with text, colour and icon; Text is written as the lowercase attribute text,
 * and Type reports Tag.
 */
using System.Xml.Serialization;

namespace PowerShellUniversal.Components
{
    public class Tag : PageComponent
    {
        [XmlAttribute("text")]
        public string Text { get; set; }
        [XmlAttribute]
        public string Color { get; set; }
        [XmlAttribute]
        public string Icon { get; set; }
        public override string Type => "Tag";
    }
}
