/*
 * Disposable service that executes a command string and returns a string asynchronously.
 */
using System;
using System.Threading.Tasks;

namespace PowerShellUniversal
{
    public interface ITerminalService : IDisposable
    {
        Task<string> ExecuteCommandAsync(string command);
        
    }
}
