namespace UniversalDashboard
{
    /// <summary>
    /// Names of the PowerShell variables an app's runspaces carry.
    /// </summary>
    public static class Constants
    {
        public const string EndpointService = "EndpointService";
        public const string SessionId = "SessionId";
        public const string PageId = "PageId";
    }
}
