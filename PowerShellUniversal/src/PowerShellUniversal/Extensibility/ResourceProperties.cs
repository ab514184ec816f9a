using System.Collections.Generic;

namespace PowerShellUniversal.Extensibility
{
    /// <summary>
    /// How the server lists a resource: its name, menu entry, category and form fields.
    /// </summary>
    public class ResourceProperties
    {
        public bool DisplayInMenu { get; set; }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public string Name { get; set; }

        public string Icon { get; set; }

        /// <summary>
        /// The Name of the ResourceCategoryFeature the resource is listed under.
        /// </summary>
        public string Category { get; set; }

        public List<ResourceField> Fields { get; } = new List<ResourceField>();
    }
}
