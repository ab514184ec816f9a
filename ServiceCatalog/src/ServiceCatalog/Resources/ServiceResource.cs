/*
 * Describes how Service objects appear as a resource in the admin UI: menu entry, display text,
 * icon, category and the editable fields. Field names follow Service's properties in camel case.
 * Statuses and Fields have no entry, so they are not shown in this form. GetScript names the
 * PowerShell file that stores the configured services.
 */
using System;
using PowerShellUniversal.Extensibility;
using PowerShellUniversal;
using UniversalAutomation.Services;

namespace ServiceCatalog.Resources
{
    public class ServiceResource : ResourceFeature<Service>
    {
        public ServiceResource()
        {
            // The category string ties this resource to the "service-catalog" category that the
            // plugin yields.
            Properties.DisplayInMenu = true;
            Properties.DisplayName = "Services";
            Properties.Description = "Services that are available in the service catalog.";
            Properties.Name = "service";
            Properties.Icon = "CheckList";
            Properties.Category = "service-catalog";

            // All fields are shown in the table. Every field except scriptParameters is required.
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
                Name = "description",
                DisplayInTable = true,
                DisplayName = "Description",
                Description = "A description for this service.",
                Required = true,
                Type = ResourceFieldType.String
            });

            // Picks one or more existing "tag" resources from the "platform" category instead of
            // taking free text.
            Properties.Fields.Add(new ResourceField()
            {
                Name = "tags",
                DisplayInTable = true,
                DisplayName = "Tags",
                Description = "Tags used to categorize this service.",
                Required = true,
                Type = ResourceFieldType.Resource,
                ResourceType = "tag",
                ResourceCategory = "platform",
                MultiSelect = true,
            });

            // Multi-select list of "role" resources from the "security" category.
            Properties.Fields.Add(new ResourceField()
            {
                Name = "roles",
                DisplayInTable = true,
                DisplayName = "Roles",
                Description = "Roles that have access to this service.",
                Required = true,
                Type = ResourceFieldType.Resource,
                ResourceType = "role",
                ResourceCategory = "security",
                MultiSelect = true,
            });

            // Unlike tags and roles, this has no MultiSelect, so a service refers to a single
            // script resource.
            Properties.Fields.Add(new ResourceField()
            {
                Name = "script",
                DisplayInTable = true,
                DisplayName = "Script",
                Description = "The script to execute when this service is requested.",
                Required = true,
                Type = ResourceFieldType.Resource,
                ResourceType = "script",
                ResourceCategory = "automation"
            });

            // The only optional field. It is edited as a Boolean, which matches the switch hint on
            // ScriptParameters.
            Properties.Fields.Add(new ResourceField()
            {
                Name = "scriptParameters",
                DisplayInTable = true,
                DisplayName = "Include Script Parameters",
                Description = "Include script parameters in the request form.",
                Required = false,
                Type = ResourceFieldType.Boolean,
            });
        }
        /// <summary>
        /// Marks this resource with ResourceType.Create.
        /// </summary>
        public override ResourceType Type => ResourceType.Create;
        public override IConfigurationScript? GetScript(IServiceProvider serviceProvider)
        {
            // Services are read from and written to "services.ps1" through the generic
            // configuration script for Service.
            return new ResourceConfigurationScript<Service>(serviceProvider, "services.ps1");
        }

    }
}
