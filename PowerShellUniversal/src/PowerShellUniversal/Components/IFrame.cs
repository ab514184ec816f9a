/*
 * Describes an IFrame component with a single Url XML attribute; Type is always "IFrame".
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace PowerShellUniversal.Components
{
    public class IFrame : PageComponent
    {
        [XmlAttribute]
        public string Url { get; set; }
        public override string Type
        {
            get
            {
                return "IFrame";
            }
        }
    }
}
