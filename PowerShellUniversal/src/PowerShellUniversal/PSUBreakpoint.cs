/*
 * Plain model tying a breakpoint Id to process and runspace ids.
 */
namespace PowerShellUniversal
{
    public class PSUBreakpoint : IModel
    {
        public long Id { get; set; }

        public int ProcessId { get; set; }

        public int RunspaceId { get; set; }
    }
}
