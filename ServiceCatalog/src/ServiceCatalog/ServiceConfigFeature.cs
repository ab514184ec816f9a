/*
 * Registers ServiceCatalogDatacontext as a scoped service, which lets
 * ServiceCatalogDatabase.AddTables resolve it with GetRequiredService.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using PowerShellUniversal;
using PowerShellUniversal.Extensibility;

namespace ServiceCatalog
{
    public class ServiceConfigFeature : IServiceProviderFeature
    {
        public void AddServices(IServiceCollection services, IConfiguration configuration)
        {
            services.AddDbContext<ServiceCatalogDatacontext>(ServiceLifetime.Scoped);
        }
    }
}
