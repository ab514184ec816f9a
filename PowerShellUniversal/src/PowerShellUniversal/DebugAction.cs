/*
 * Data contract carrying a debugger action: a breakpoint Id, an action type and optional command
 * text.
 */
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    public class DebugAction
    {
        [DataMember(Order = 1)]
        public long BreakpointId { get; set; }
        [DataMember(Order = 2)]
        public DebugActionType Type { get; set; }
        [DataMember(Order = 3)]
        public string Command { get; set; }
    }
}
