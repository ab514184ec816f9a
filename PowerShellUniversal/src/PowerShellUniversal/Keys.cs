namespace PowerShellUniversal
{
    /// <summary>
    /// The key of a hot key, pressed together with its modifier keys.
    /// </summary>
    public enum Keys
    {
        None
    }
}
