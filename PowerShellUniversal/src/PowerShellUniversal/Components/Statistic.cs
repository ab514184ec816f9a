/*
 * Describes a statistic component that reads from a DataSourceType and DataSource pair, with
 * title, prefix, suffix, icon, value color and precision attributes; Type is always "Statistic".
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace PowerShellUniversal.Components
{
    public class Statistic : PageComponent
    {
        [XmlAttribute]
        public string Title { get; set;}
        [XmlAttribute]
        public string DataSourceType {get;set;}
        [XmlAttribute]
        public string DataSource { get;set;}
        [XmlAttribute]
        public string Prefix { get; set; }
        [XmlAttribute]
        public string Icon { get; set; }
        [XmlAttribute]
        public string ValueColor { get; set; }
        [XmlAttribute]
        public string Suffix { get; set; }
        /// <summary>
        /// Precision and AutoReloadSeconds are ints, so an unset value is written as 0.
        /// </summary>
        [XmlAttribute]
        public int Precision { get; set; }
        [XmlAttribute]
        public bool AutoReload {get;set;}
        [XmlAttribute]
        public int AutoReloadSeconds {get;set;}
        public override string Type
        {
            get
            {
                return "Statistic";
            }
        }
    }
}
