/*
 * Sets how stored service requests appear as a resource. The constructor fills the inherited
 * Properties with menu, display and category settings. It then adds two string fields, service and
 * user, which are both shown in the table and both required.
 */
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
        /// <summary>
        /// Read sets the resource kind, and this class does not override GetScript, unlike
        /// ServiceStatusResource.
        /// </summary>
        public override ResourceType Type => ResourceType.Read;

        public ServiceRequestResource()
        {
            Properties.DisplayInMenu = true;
            Properties.DisplayName = "Service Requests";
            Properties.Description = "Services that are available in the service catalog.";
            Properties.Name = "service-request";
            Properties.Icon = "QuestionAnswer";

            // Must equal the Name of the ResourceCategoryFeature the plugin yields, or the
            // resource is not grouped there.
            Properties.Category = "service-catalog";

            // Field names are the camelCase form of ServiceRequest members.
            Properties.Fields.Add(new ResourceField()
            {
                Name = "service",
                DisplayInTable = true,
                DisplayName = "Service",
                Description = "The service that was requested.",
                Required = true,
                Type = ResourceFieldType.String
            }); 

            // Only service and user are exposed here; Id, Status and Approver get no field.
            Properties.Fields.Add(new ResourceField()
            {
                Name = "user",
                DisplayInTable = true,
                DisplayName = "User",
                Description = "The user who made this service request.",
                Required = true,
                Type = ResourceFieldType.String
            });
        }
    }
}
