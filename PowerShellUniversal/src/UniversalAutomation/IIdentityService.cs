/*
 * Identity store: get an identity asynchronously, get or create one by name and source, create,
 * update, validate a user name and password, update a password, and fetch an AppToken.
 */
using System.Threading.Tasks;
using PowerShellUniversal;

namespace UniversalAutomation
{
    public interface IIdentityService
    {
        Task<Identity> GetIdentityAsync();
        Identity GetOrCreateIdentity(string name, IdentitySource source);
        AppToken GetAppToken();
        Identity CreateIdentity(Identity identity);
        void UpdateIdentity(Identity identity);
        Identity ValidatePassword(string userName, string password);
        void UpdatePassword(Identity identity);
    }
}
