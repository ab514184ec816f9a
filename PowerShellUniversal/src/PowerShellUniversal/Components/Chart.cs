/*
 * Defines four chart components: line, bar, pie and liquid. Each inherits its Id from
 * PageComponent and reports a fixed Type string. Each reads its data from a DataSourceType and
 * DataSource pair of XML attributes. Line and bar also name x and y fields and a color, pie names
 * angle and color fields with a radius, and liquid has only a color.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace PowerShellUniversal.Components
{
    public class LineChart : PageComponent
    {
        [XmlAttribute]
        public string xField { get; set; }
        [XmlAttribute]
        public string yField {get; set; }
        [XmlAttribute]
        public string Color { get; set; }
        [XmlAttribute]
        public string DataSourceType {get;set;}
        [XmlAttribute]
        public string DataSource { get;set;}
        public override string Type
        {
            get
            {
                return "Line";
            }
        }
    }

    public class BarChart : PageComponent
    {
        [XmlAttribute]
        public string xField { get; set; }
        [XmlAttribute]
        public string yField {get; set; }
        [XmlAttribute]
        public string Color { get; set; }
        [XmlAttribute]
        public string DataSourceType {get;set;}
        [XmlAttribute]
        public string DataSource { get;set;}
        /// <summary>
        /// Scrollbar is a string, not a bool, so any text value is kept as given.
        /// </summary>
        [XmlAttribute]
        public string Scrollbar { get; set;}
        public override string Type
        {
            get
            {
                return "Bar";
            }
        }
    }

    public class PieChart : PageComponent
    {
        [XmlAttribute]
        public string AngleField { get; set; }

        [XmlAttribute]
        public string ColorField { get; set; }
        /// <summary>
        /// Radius is a float value type, so it is written as 0 when never set.
        /// </summary>
        [XmlAttribute]
        public float Radius { get; set; }
        [XmlAttribute]
        public string DataSourceType {get;set;}
        [XmlAttribute]
        public string DataSource { get;set;}
        public override string Type
        {
            get
            {
                return "Pie";
            }
        }
    }

    public class LiquidChart : PageComponent
    {
        [XmlAttribute]
        public string Color { get; set; }
        [XmlAttribute]
        public string DataSourceType {get;set;}
        [XmlAttribute]
        public string DataSource { get;set;}
        public override string Type
        {
            get
            {
                return "Liquid";
            }
        }
    }
}
