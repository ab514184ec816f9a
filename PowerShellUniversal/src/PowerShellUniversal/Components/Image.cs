/*
 * Describes an image component with a single Src XML attribute; Type is always "Image".
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace PowerShellUniversal.Components
{
    public class Image : PageComponent
    {
        [XmlAttribute]
        public string Src { get; set; }
        public override string Type
        {
            get
            {
                return "Image";
            }
        }
    }
}
