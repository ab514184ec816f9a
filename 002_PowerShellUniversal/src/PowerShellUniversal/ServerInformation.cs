namespace PowerShellUniversal
{
    /// <summary>
    /// Plain holder with no DataContract attributes. It is populated and read elsewhere.
    /// </summary>
    public class ServerInformation
    {
        public string Version { get; set; }
        public string BuildVersion { get; set; }
    }
}
