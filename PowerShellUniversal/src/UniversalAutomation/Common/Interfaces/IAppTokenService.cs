/*
 * App token registry with load, add, revoke and delete operations and a validity check on token
 * strings.
 */
using PowerShellUniversal;

namespace UniversalAutomation.Common.Interfaces
{
    public interface IAppTokenService
    {
        bool IsValid(string token);
        void Load();
        void Add(AppToken token);
        void Revoke(AppToken token);
        void Delete(AppToken token);
    }
}
