using System;
using System.Management.Automation;
using PowerShellUniversal;
using PowerShellUniversal.Extensibility;
using UniversalAutomation.Services;

namespace ServiceCatalog.Resources
{
    /// <summary>
    /// Read-only resource listing stored requests, shown under the "service-catalog" category.
    /// </summary>
    public class ServiceRequestResource : ResourceFeature<PowerShellUniversal.ServiceRequest>
    {
        public override ResourceType Type => ResourceType.Read;

        public ServiceRequestResource()
        {
            Properties.DisplayInMenu = true;
            Properties.DisplayName = "Service Requests";
            Properties.Description = "Services that are available in the service catalog.";
            Properties.Name = "service-request";
            Properties.Icon = "QuestionAnswer";

            Properties.Category = "service-catalog";

            // The field names "name" and "note" have no member of the same name on ServiceRequest,
            // whose members are User, Service, Status and Approver.
            Properties.Fields.Add(new ResourceField()
            {
                Name = "name",
                DisplayInTable = true,
                DisplayName = "Name",
                Description = "The name of this service",
                Required = true,
                Type = ResourceFieldType.String
            }); 

            Properties.Fields.Add(new ResourceField()
            {
                Name = "note",
                DisplayInTable = true,
                DisplayName = "note",
                Description = "A note for this service request.",
                Required = true,
                Type = ResourceFieldType.String
            });
        }
    }
}
