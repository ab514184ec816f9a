/*
 * Controls a security proxy's lifetime, with a synchronous Start and asynchronous stop and
 * restart, and forwards credential authentication with request variables, headers and cookies,
 * plus authorization of a principal against roles.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Universal.Security;

namespace Universal
{
    public interface ISecurityProxy
    {
        Task RestartAsync();
        void Start();
        Task StopAsync();
        Task<AuthenticationResult> AuthenticateAsync(string userName, string password,
            Dictionary<string,string> variables, Dictionary<string, string> headers, 
            Dictionary<string, string> cookies);
        Task<AuthorizationResult> AuthorizeAsync(ClaimsPrincipal claimsPrincipal, IEnumerable<PowerShellUniversal.Role> roles, string userInfo);
    }
}
