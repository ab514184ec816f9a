/*
 * Adds Sync with an optional force flag, plus the sync behavior and an enabled flag, to the public
 * sync contract.
 */
using System.Threading.Tasks;
using PowerShellUniversal;
namespace UniversalAutomation
{
    public interface IGitSyncService : IPublicGitSyncService
    {
        Task Sync(bool force = false);
        GitSyncBehavior Behavior { get; }
        bool IsEnabled { get; }
        
    }

}
