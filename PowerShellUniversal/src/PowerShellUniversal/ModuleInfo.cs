namespace PowerShellUniversal
{
    /// <summary>
    /// One module found by a module search.
    /// </summary>
    public class ModuleInfo
    {
    }
}
