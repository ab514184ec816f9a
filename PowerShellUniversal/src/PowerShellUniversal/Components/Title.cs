/*
 * Heading component: a Text with an added Level attribute that reports its Type as Title.
 */
using System.Xml.Serialization;

namespace PowerShellUniversal.Components
{
    public class Title : Text
    {
        [XmlAttribute]
        public string Level { get; set; }
        public override string Type => "Title";
    }
}
