/*
 * Debugger coordination: a breakpoint hit, identified by process id and runspace id, yields a
 * DebugAction. Setting an action asynchronously yields a DebugResult, and SetDebugResult sets one
 * directly.
 */
using System.Threading.Tasks;
using UniversalAutomation;

namespace PowerShellUniversal
{
    public interface IDebuggerService
    {
        Task<DebugAction> BreakpointHitAsync(int processId, int runspaceId);

        Task<DebugResult> SetDebugActionAsync(DebugAction action);

        void SetDebugResult(DebugResult result);

        Task Connect();

        Task Disconnect();

        Task Message(string message);
    }
}
