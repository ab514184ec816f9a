/*
 * States a computer can be in, from Offline (0) to StartupError (4).
 */
namespace PowerShellUniversal
{
    public enum ComputerStatus
    {
        Offline,
        Online,
        Busy,
        Loading,
        StartupError
    }
}
