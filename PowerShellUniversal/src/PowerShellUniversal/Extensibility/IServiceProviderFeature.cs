using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace PowerShellUniversal.Extensibility
{
    /// <summary>
    /// A plugin feature that adds services to the host's container before it is built.
    /// </summary>
    public interface IServiceProviderFeature : IFeature
    {
        void AddServices(IServiceCollection services, IConfiguration configuration);
    }
}
