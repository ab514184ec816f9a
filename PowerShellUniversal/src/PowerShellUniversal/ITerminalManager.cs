/*
 * Start yields a TerminalInstance for a terminal and identity, and that instance is the handle
 * passed to Stop, Idle and ExecuteCommandAsync.
 */
using System.Threading.Tasks;

namespace PowerShellUniversal
{
    public interface ITerminalManager
    {
        TerminalInstance Start(Terminal terminal, Identity identity);
        void Stop(TerminalInstance terminalInstance);
        void Idle(TerminalInstance instance);
        Task<string> ExecuteCommandAsync(TerminalInstance instance, string command);
    }
}
