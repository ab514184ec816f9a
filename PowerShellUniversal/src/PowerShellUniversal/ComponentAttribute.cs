/*
 * Defines an attribute carrying a display name, description and optional icon, and a plain record
 * describing a named parameter with its type and allowed values.
 */
using System;
using System.Collections.Generic;

namespace PowerShellUniversal
{
    /// <summary>
    /// With no AttributeUsage declared, it can be applied to any target, once per target.
    /// </summary>
    public class ComponentAttribute : Attribute
    {
        public ComponentAttribute(string displayName, string icon, string description)
        {
            DisplayName = displayName;
            Icon = icon;
            Description = description;
        }

        /// <summary>
        /// This overload leaves Icon null.
        /// </summary>
        public ComponentAttribute(string displayName, string description)
        {
            DisplayName = displayName;
            Description = description;
        }

        public string DisplayName { get; set; }

        public string Icon { get; set; }

        public string Description { get; set; }
    }

    public class ComponentParameter
    {
        public string Name { get; set; }

        public string Type { get; set; }

        public IEnumerable<string> ValidValues { get; set; }
    }
}
