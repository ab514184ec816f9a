/*
 * Service contract, also an IChildProcess, that takes an environment configuration and answers
 * authentication and authorization requests with ValueTask results.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace PowerShellUniversal
{
    [ServiceContract]
    public interface ISecurityService : IChildProcess
    {
        ValueTask SetEnvironment(EnvironmentConfig environment);
        ValueTask<AuthenticateResponse> AuthenticateAsync(AuthenticateRequest authenticateRequest);
        ValueTask<AuthorizationResponse> AuthorizeAsync(AuthorizationRequest authorizationRequest);
    }
}
