namespace PowerShellUniversal
{
    /// <summary>
    /// Marks a part that a plugin adds to the server.
    /// </summary>
    public interface IFeature
    {
    }
}
