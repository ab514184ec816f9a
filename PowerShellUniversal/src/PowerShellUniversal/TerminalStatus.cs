/*
 * Terminal states Connecting, Connected, Idle and Terminated; Connecting is 0 and the default.
 */
namespace PowerShellUniversal
{
    public enum TerminalStatus
    {
        Connecting, 
        Connected,
        Idle,
        Terminated
    }
}
