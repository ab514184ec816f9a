/*
 * Blocks the calling thread, checking once a second, until a debugger attaches; there is no
 * timeout.
 */
namespace PowerShellUniversal
{
    public static class Debugger
    {
        public static void WaitForAttach()
        {
            while (!System.Diagnostics.Debugger.IsAttached)
            {
                System.Threading.Thread.Sleep(1000);
            }
        }
    }
}
