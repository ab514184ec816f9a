namespace PowerShellUniversal.Extensibility
{
    /// <summary>
    /// Whether users can create resources of a kind or only read them.
    /// </summary>
    public enum ResourceType
    {
        Read,
        Create
    }
}
