/*
 * Describes a table component. It reads from a DataSourceType and DataSource pair, lists its
 * Columns as nested elements, and uses flags to toggle export, manual refresh, search and
 * scrollbars. Type is always "Table".
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace PowerShellUniversal.Components
{
    public class Table : PageComponent
    {
        [XmlAttribute]
        public string Title { get; set;}
        [XmlAttribute]
        public string DataSourceType {get;set;}
        [XmlAttribute]
        public string DataSource { get;set;}
        [XmlAttribute]
        public string Size { get; set;}
        [XmlAttribute]
        public string Icon { get; set; }
        /// <summary>
        /// Each TableColumn is a child element; a null list writes none.
        /// </summary>
        public List<TableColumn> Columns { get; set; }
        [XmlAttribute]
        public bool AllowExport { get; set; }
        [XmlAttribute]
        public bool AllowManualRefresh {get;set;}
        [XmlAttribute]
        public bool AllowSearch {get;set;}
        
        [XmlAttribute]
        public bool IncludeScrollbars {get;set;}

        /// <summary>
        /// RefreshInterval and PageSize are ints, so an unset value is written as 0.
        /// </summary>
        [XmlAttribute]
        public int RefreshInterval { get; set; }
        [XmlAttribute]
        public int PageSize { get; set; }
        public override string Type
        {
            get
            {
                return "Table";
            }
        }
    }
}
