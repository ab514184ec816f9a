namespace PowerShellUniversal.Extensibility
{
    /// <summary>
    /// One field of a resource's form. A Resource field refers to resources of ResourceType in
    /// ResourceCategory.
    /// </summary>
    public class ResourceField
    {
        public string Name { get; set; }

        public bool DisplayInTable { get; set; }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public bool Required { get; set; }

        public ResourceFieldType Type { get; set; }

        public string ResourceType { get; set; }

        public string ResourceCategory { get; set; }

        public bool MultiSelect { get; set; }
    }
}
