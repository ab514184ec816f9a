/*
 * Mirrors the ASP.NET Core startup pair: ConfigureServices works on the service collection and
 * configuration, and Configure works on the application builder.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace PowerShellUniversal
{
    public interface IWebServerFeature : IFeature
    {
        void ConfigureServices(IServiceCollection serviceCollection, IConfiguration configuration);
        void Configure(IApplicationBuilder app);
    }
}
