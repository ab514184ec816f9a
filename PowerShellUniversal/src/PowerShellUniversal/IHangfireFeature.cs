/*
 * A feature that registers Hangfire setup into an IServiceCollection using the supplied
 * configuration.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace PowerShellUniversal
{
    public interface IHangfireFeature : IFeature
    {
        void ConfigureHangfire(IServiceCollection serviceProvider, IConfiguration configuration);
    }
}
