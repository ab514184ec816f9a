/*
 * Models dashboard pages for XML serialization: each Page holds route, access and display
 * settings, a layout and a typed component list. GetParts splits the page's Url, or its Name when
 * Url is empty, into segments, and IsMatch tests a request path against them, letting segments
 * that begin with ':' match any value. Pages compare and hash by Id alone.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using PowerShellUniversal.Components;
using System.Xml.Serialization;
using System.Xml;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    public class Layout
    {
        public LayoutItem[] Lg { get; set; }

        public LayoutItem[] Md { get; set; }

        public LayoutItem[] Sm { get; set; }

        public LayoutItem[] Xs { get; set; }

        public LayoutItem[] Xxs { get; set; }
    }

    public class LayoutItem
    {
        /// <summary>
        /// Serialized as an XML attribute named Id, while the other four keep their property names.
        /// </summary>
        [XmlAttribute("Id")]
        public string I { get; set; }

        [XmlAttribute]
        public int X { get; set; }

        [XmlAttribute]
        public int Y { get; set; }

        [XmlAttribute]
        public int W { get; set; }

        [XmlAttribute]
        public int H { get; set; }
    }

    [DataContract]
    public class PageDashboard
    {
        public Page[] Pages { get; set; }
    }

    [XmlRoot]
    public class Page : IModel
    {
        [XmlAttribute]
        public long Id { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Description { get; set; }

        [XmlAttribute]
        public bool Authenticated { get; set; }
        
        /// <summary>
        /// Roles, Layout and AccessControls carry no XmlAttribute, so XmlSerializer writes them as
        /// child elements.
        /// </summary>
        public string[] Roles { get; set; }

        /// <summary>
        /// XmlSerializer writes each component as an element named for its runtime type and picks
        /// the type from that element name on read; a PageComponent subtype not listed here cannot
        /// be serialized.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(typeof(Alert), ElementName = "Alert")]
        [XmlArrayItem(typeof(BarChart), ElementName = "BarChart")]
        [XmlArrayItem(typeof(Button), ElementName = "Button")]
        [XmlArrayItem(typeof(Card), ElementName = "Card")]
        [XmlArrayItem(typeof(Form), ElementName = "Form")]
        [XmlArrayItem(typeof(LineChart), ElementName = "LineChart")]
        [XmlArrayItem(typeof(LiquidChart), ElementName = "LiquidChart")]
        [XmlArrayItem(typeof(IFrame), ElementName = "IFrame")]
        [XmlArrayItem(typeof(Image), ElementName = "Image")]
        [XmlArrayItem(typeof(Paragraph), ElementName = "Paragraph")]
        [XmlArrayItem(typeof(PieChart), ElementName = "PieChart")]
        [XmlArrayItem(typeof(Statistic), ElementName = "Statistic")]
        [XmlArrayItem(typeof(Switch), ElementName = "Switch")]
        [XmlArrayItem(typeof(Table), ElementName = "Table")]
        [XmlArrayItem(typeof(Tag), ElementName = "Tag")]
        [XmlArrayItem(typeof(Text), ElementName = "Text")]
        [XmlArrayItem(typeof(Title), ElementName = "Title")]
        public List<PageComponent> Components { get; set; }

        [XmlAttribute]
        public string Icon { get; set; }

        [XmlAttribute]
        public bool HideHeader { get; set; }

        [XmlAttribute]
        public bool HideTitle { get; set; }

        /// <summary>
        /// XmlSerializer runs the parameterless constructor, so these two stay true when the
        /// attribute is absent from the XML.
        /// </summary>
        [XmlAttribute]
        public bool ShowInNavigation { get; set; } = true;

        [XmlAttribute]
        public bool ShowNavigation { get; set; } = true;

        public Layout Layout { get; set; }

        public AccessControlType AccessControls { get; set; }

        [XmlAttribute]
        public string DataSourceType { get; set; }

        [XmlAttribute]
        public string DataSource { get; set; }

        [XmlAttribute]
        public string Url { get; set; }

        [XmlAttribute]
        public string Group { get; set; }

        /// <summary>
        /// Left out of XML entirely, so it is false after every XML load.
        /// </summary>
        [XmlIgnore]
        public bool ShowLogout { get; set; }

        /// <summary>
        /// Shallow copy: Components, Roles and Layout stay shared with the original, so editing
        /// them changes both pages.
        /// </summary>
        public Page Clone()
        {
	        return (Page)MemberwiseClone();
        }
        
        /// <summary>
        /// Example: Url "/users/:id" yields two parts, "users" fixed and ":id" variable; with Url
        /// empty, Name is used instead. Leading slashes and the empty segments left by doubled
        /// slashes are dropped.
        /// </summary>
        public Part[] GetParts()
        {
            var url = string.IsNullOrEmpty(Url) ? Name : Url;
            url = url.TrimStart('/');

            return url.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(m => new Part(m, m.StartsWith(":"))).ToArray();
        }

        public bool IsMatch(string url)
        {
            var parts = GetParts();

            if (parts == null)
            {
                return false;
            }

            // Splitting the same way drops leading, trailing and doubled slashes, so "/Users/7/"
            // becomes "Users" and "7".
            var urlParts = url.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

            // Segment counts must agree, so "/users/:id" never matches "users" or "users/7/edit".
            if (parts.Length != urlParts.Length)
            {
                return false;
            }

            for (int i = 0; i < urlParts.Length; i++)
            {
                if (i >= parts.Length)
                {
                    return false;
                }

                // A fixed part must equal its segment ignoring case, while a variable part accepts
                // any segment: "Users" matches "users" and "7" passes ":id".
                if (!urlParts[i].Equals(parts[i].Value, StringComparison.OrdinalIgnoreCase) && !parts[i].IsVariable)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Only Id is compared, so two pages both still at Id 0 are equal even with different
        /// names.
        /// </summary>
        public override bool Equals(object obj)
        {
	        return obj is Page other ? other.Id == Id : false;
        }

        /// <summary>
        /// Hashes Id alone, as Equals compares it alone.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 1403656885;
            hashCode = hashCode * -1521134295 + Id.GetHashCode();
            return hashCode;
        }
    }
}
