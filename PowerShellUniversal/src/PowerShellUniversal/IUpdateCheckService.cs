/*
 * Asynchronous update check, plus getters for the current version, the build version and the
 * Update.
 */
using System.Threading.Tasks;

namespace PowerShellUniversal
{
    public interface IUpdateCheckService
    {
        Task CheckForUpdates();
        string GetCurrentVersion();
        Update GetUpdate();
        string GetCurrentBuildVersion();
    }
}
