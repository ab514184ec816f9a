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
        /// The script is typed by Service even though this resource holds ServiceStatus; the file
        /// name is serviceStatuses.ps1.
        /// </summary>
        public override IConfigurationScript? GetScript(IServiceProvider serviceProvider)
        {
            return new ResourceConfigurationScript<Service>(serviceProvider, "serviceStatuses.ps1");
        }
    }
}
