/*
 * Describes an alert page component whose message, description and alert type are XML attributes;
 * its Type discriminator is always "Alert".
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace PowerShellUniversal.Components
{
    public class Alert : PageComponent
    {
        [XmlAttribute("message")]
        public string Message { get; set; }
        [XmlAttribute]
        public string Description { get; set; }
        /// <summary>
        /// The attribute is named "type" but the property is AlertType, because the inherited Type
        /// is excluded from XML.
        /// </summary>
        [XmlAttribute("type")]
        public string AlertType { get; set; }
        public override string Type
        {
            get
            {
                return "Alert";
            }
        }

    }
}
