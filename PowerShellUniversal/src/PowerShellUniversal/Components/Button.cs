/*
 * Describes a button component: text, icon and the two toast flags are XML attributes, while
 * Target and RefreshComponents carry no XmlAttribute.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace PowerShellUniversal.Components
{
    public class Button : PageComponent
    {
        [XmlAttribute]
        public string Text { get; set; }
        /// <summary>
        /// Having no XmlAttribute, Target is written by XmlSerializer as a nested child element.
        /// </summary>
        public Target Target { get; set;}
        [XmlAttribute]
        public string Icon { get;set; }
        [XmlAttribute]
        public bool ToastOnSuccess { get; set; }
        [XmlAttribute]
        public bool ToastOnFailure {get;set;}
        /// <summary>
        /// Arrays are written as a child element holding one entry per item.
        /// </summary>
        public string[] RefreshComponents { get; set; }
        public override string Type
        {
            get
            {
                return "Button";
            }
        }
    }
}
