/*
 * Exposes ServiceStatus records as a creatable resource whose data goes through a
 * ResourceConfigurationScript.
 */
using System;
using PowerShellUniversal;
using PowerShellUniversal.Extensibility;
using UniversalAutomation.Services;

namespace ServiceCatalog.Resources
{
    public class ServiceStatusResource : ResourceFeature<ServiceStatus>
    {

        public override ResourceType Type => ResourceType.Create;
        /// <summary>
        /// Statuses are read from and written to serviceStatuses.ps1.
        /// </summary>
        public override IConfigurationScript? GetScript(IServiceProvider serviceProvider)
        {
            // Each call builds a new script object bound to the passed service provider.
            return new ResourceConfigurationScript<ServiceStatus>(serviceProvider, "serviceStatuses.ps1");
        }
    }
}
