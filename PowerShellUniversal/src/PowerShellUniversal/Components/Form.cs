/*
 * Describes a form component. Form holds display text for the waiting, success and failure states,
 * flags for output, progress and reset, and the ids to refresh. Its FormTarget names what runs,
 * with its environment and run-as account, and lists the input Fields. FormTarget and Field are
 * plain serializable classes, so a form is written as one XML tree: Form, then its Target element,
 * then that target's Fields.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace PowerShellUniversal.Components
{
    public class Form : PageComponent
    {
        [XmlAttribute]
        public string Title { get; set; }
        [XmlAttribute]
        public string Description { get; set;}
        /// <summary>
        /// No XmlAttribute, so the target is written as a nested element rather than an attribute.
        /// </summary>
        public FormTarget Target { get; set; }
        [XmlAttribute]
        public string ValidationApi { get; set; }
        [XmlAttribute]
        public string WaitingOnFeedbackText { get; set; }
        [XmlAttribute]
        public string SuccessTitle { get; set; }
        [XmlAttribute]
        public string SuccessDescription { get; set; }
        [XmlAttribute]
        public string SaveButtonText { get; set; }
        [XmlAttribute]
        public string SaveButtonIcon { get; set; }
        [XmlAttribute]
        public string FailureTitle { get; set; }
        [XmlAttribute]
        public string FailureDescription { get; set; }
        [XmlAttribute]
        public bool ShowOutput { get; set; }
        [XmlAttribute]
        public bool ShowProgress { get; set; }
        /// <summary>
        /// An enum attribute is written by its member name, not its number.
        /// </summary>
        [XmlAttribute]
        public FormResultType ResultType { get; set; }
        [XmlAttribute]
        public bool CanReset { get; set; }

        public string[] RefreshComponents { get; set; }
        public override string Type
        {
            get
            {
                return "Form";
            }
        }
    }

    public class FormTarget
    {
        [XmlAttribute]
        public string Name { get; set; }
        /// <summary>
        /// A plain string set per target, unrelated to the fixed PageComponent.Type discriminator.
        /// </summary>
        [XmlAttribute]
        public string Type { get;set; }
        [XmlAttribute]
        public string Environment { get;set; }
        [XmlAttribute]
        public string RunAs { get; set; }
        /// <summary>
        /// Each Field becomes a child element; a null list writes no element at all.
        /// </summary>
        public List<Field> Fields { get; set; }
    }

    public class Field
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public string DisplayName { get; set; }
        [XmlAttribute]
        public string Tooltip { get; set; }
        [XmlAttribute]
        public string Help { get; set; }
        [XmlAttribute]
        public string Value { get; set; }
        [XmlAttribute]
        public string Type { get; set; }
        [XmlAttribute]
        public bool Required { get; set; }
        /// <summary>
        /// Values has no XmlAttribute, so each string is written as its own child element.
        /// </summary>
        public string[] Values { get; set; }
    }
}
