/*
 * Contract for an authentication feature: it reports its status from configuration and registers
 * itself on the AuthenticationBuilder and the service collection.
 */
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace PowerShellUniversal
{
    public interface IAuthenticationFeature : IFeature
    {
        AuthenticationStatus GetStatus(IConfiguration configuration);
        void AddAuthentication(AuthenticationBuilder builder, IConfiguration configuration, IServiceCollection serviceCollection);
    }
}
