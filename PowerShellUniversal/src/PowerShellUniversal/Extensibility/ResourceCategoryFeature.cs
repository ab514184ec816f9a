namespace PowerShellUniversal.Extensibility
{
    /// <summary>
    /// A category the server groups resources under.
    /// </summary>
    public class ResourceCategoryFeature : IFeature
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public string Icon { get; set; }
    }
}
