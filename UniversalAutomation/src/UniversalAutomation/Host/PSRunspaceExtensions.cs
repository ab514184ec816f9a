namespace UniversalAutomation.Host
{
    /// <summary>
    /// Runspace helpers of the agents. The security and terminal agents name it in a using alias.
    /// </summary>
    public static class PSRunspaceExtensions
    {
    }
}
