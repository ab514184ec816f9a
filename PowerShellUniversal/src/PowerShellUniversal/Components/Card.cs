/*
 * Describes a card component with a title, content and content type, plus a data source given by a
 * type string and a source string, all XML attributes; Type is always "Card".
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace PowerShellUniversal.Components
{
    public class Card : PageComponent
    {
        [XmlAttribute]
        public string Title { get; set; }
        [XmlAttribute]
        public string Content { get; set; }
        [XmlAttribute]
        public string ContentType { get; set; }
        [XmlAttribute]
        public string DataSourceType { get; set; }
        [XmlAttribute]
        public string DataSource { get; set; }
        public override string Type
        {
            get
            {
                return "Card";
            }
        }
    }
}
