namespace PowerShellUniversal.Extensibility
{
    /// <summary>
    /// What a resource field holds.
    /// </summary>
    public enum ResourceFieldType
    {
        String,
        Boolean,
        Resource
    }
}
