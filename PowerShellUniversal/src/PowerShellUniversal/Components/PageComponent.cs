/*
 * Base for every page component: subclasses return a fixed Type string kept out of XML, and each
 * instance gets a new GUID Id unless one is assigned.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace PowerShellUniversal.Components
{
    public abstract class PageComponent
    {
        [XmlIgnore]
        public abstract string Type { get; }
        [XmlAttribute]
        public string Id { get; set; } = Guid.NewGuid().ToString();
    }

    public class PageSettings
    {
        public string Title { get; set; }
        public string Logo {get;set;}
    }
}
