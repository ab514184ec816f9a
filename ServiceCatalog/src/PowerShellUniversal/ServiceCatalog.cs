/*
 * Defines the service catalog plugin: the New, Remove, Set and Get-PSUService cmdlets, the data
 * models they work on, the database wiring and the plugin that lists every feature. Each cmdlet
 * builds or receives a Service and hands it to a ResourceCmdlet base method.
 * ServiceCatalogDatabase applies pending EF Core migrations through ServiceCatalogDatacontext
 * before it registers tables. Services and statuses go into in-memory tables, and requests go into
 * an EF-backed table that uses the same context. The context must already be registered in
 * dependency injection, which ServiceConfigFeature does, or AddTables fails when it resolves it.
 */
using PowerShellUniversal.Extensibility;
using System.Management.Automation;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// Only Name comes from the command line; every other Service property keeps its default before
    /// the object goes to the base Create.
    /// </summary>
    [Cmdlet(VerbsCommon.New, "PSUService")]
    public class NewServiceCommand : ResourceCmdlet<Service>
    {
        [Parameter(Mandatory = true)]
        public string Name { get; set; } = null!;

        protected override void ProcessRecord()
        {
            var newService = new Service()
            {
                Name = Name
            };

            Create(newService);
        }
    }

    /// <summary>
    /// Takes a whole Service object rather than a name and passes it unchanged to the base Delete.
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "PSUService")]
    public class RemoveServiceCommand : ResourceCmdlet<Service>
    {
        [Parameter(Mandatory = true)]
        public Service Service { get; set; } = null!;

        protected override void ProcessRecord()
        {
            Delete(Service);
        }
    }

    /// <summary>
    /// Passes the given Service unchanged to the base Update; this cmdlet copies no properties
    /// itself.
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "PSUService")]
    public class SetServiceCommand : ResourceCmdlet<Service>
    {
        [Parameter(Mandatory = true)]
        public Service Service { get; set; } = null!;

        protected override void ProcessRecord()
        {
            Update(Service);
        }
    }

    /// <summary>
    /// Takes no parameters, so the base Get is called without any filter.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "PSUService")]
    public class GetServiceCommand : ResourceCmdlet<Service>
    {
        protected override void ProcessRecord()
        {
            Get();
        }
    }
    
    /// <summary>
    /// DataMember Order fixes the order in which these members are serialized under the data
    /// contract.
    /// </summary>
    [DataContract]
    [SerializerHint("New-PSUService", null, false, false)]
    public class Service : IModel
    {
        [DataMember(Order = 1)]
        public long Id { get; set; }
    
        [DataMember(Order = 2)]
        [SerializerHint("Name", null, false, false)]
        public string Name { get; set; }

        [DataMember(Order = 3)]
        [SerializerHint("Description", null, false, false)]
        public string Description { get; set; }

        [DataMember(Order = 4)]
        [SerializerHint("Image", null, false, false)]
        public string Image { get; set; }

        [DataMember(Order = 5)]
        [SerializerHint("Tag", null, false, false)]
        public List<Tag> Tags { get; set; }

        [DataMember(Order = 6)]
        [SerializerHint("Role", null, false, false)]
        public List<string> Roles { get; set; }

        [DataMember(Order = 7)]
        [SerializerHint("Script", null, false, false)]
        public string Script { get; set; } = null!;

        /// <summary>
        /// The hint pairs this bool with PowerShell's SwitchParameter type rather than a plain
        /// bool.
        /// </summary>
        [DataMember(Order = 8)]
        [SerializerHint("ScriptParameter", typeof(SwitchParameter), false, false)]
        public bool ScriptParameters { get; set; }

        [DataMember(Order = 9)]
        [SerializerHint("Status", null, false, false)]
        public List<ServiceStatus> Statuses { get; set; }

        [DataMember(Order = 10)]
        [SerializerHint("Field", null, false, false)]
        public List<ServiceField> Fields { get; set; }

        /// <summary>
        /// Compares only Name, ignoring case, so "VPN" equals "vpn" whatever the Id or other fields
        /// are. A null argument, a non-Service argument or one whose Name is null gives false.
        /// </summary>
        public override bool Equals(object? obj)
        {
            var service = obj as Service;

            if (service is not null)
            {
                return service.Name?.Equals(Name, StringComparison.OrdinalIgnoreCase) ?? false;
            }

            return false;
        }

        /// <summary>
        /// The hash ignores case, as Equals does, so "VPN" and "vpn" hash alike. A null Name hashes
        /// as empty.
        /// </summary>
        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Name ?? string.Empty);
        }
    }

    /// <summary>
    /// Not an IModel and has no Id; these items exist only inside a Service's Fields list.
    /// DisplayName is hinted under "Name".
    /// </summary>
    [DataContract]
    [SerializerHint("New-PSUServiceField", null, false, false)]
    public class ServiceField
    {
        [DataMember(Order = 0)]
        [SerializerHint("Name", null, false, false)]
        public string DisplayName { get; set; } = null!;

        [DataMember(Order = 1)]
        [SerializerHint("ParameterName", null, false, false)]
        public string ParameterName { get; set; } = null!;

        [DataMember(Order = 2)]
        [SerializerHint("Type", null, false, false)]
        public string Type { get; set; } = null!;

        [DataMember(Order = 3)]
        [SerializerHint("Description", null, false, false)]
        public string Description { get; set; } = null!;

        [DataMember(Order = 4)]
        [SerializerHint("Required", null, false, false)]
        public bool Required { get; set; }

        [DataMember(Order = 5)]
        [SerializerHint("DependentOn", null, false, false)]
        public string DependentOn { get; set; } = null!;
    }

    /// <summary>
    /// Has no serializer hints. Its rows are kept in SQL Server through the EF table, and the
    /// string columns come from the Init migration. Service holds a plain string, not a reference
    /// to a Service object.
    /// </summary>
    [DataContract]
    public class ServiceRequest : IModel
    {
        [DataMember(Order = 0)]
        public long Id { get; set; }

        [DataMember(Order = 1)]
        public string User { get; set; } = null!;

        [DataMember(Order = 2)]
        public string Service { get; set; } = null!;

        [DataMember(Order = 3)]
        public string Status { get; set; } = null!;

        [DataMember(Order = 4)]
        public string Approver { get; set; } = null!;
    }

    [DataContract]
    [SerializerHint("New-PSUServiceStatus", null, false, false)]
    public class ServiceStatus : IModel
    {
        [DataMember(Order = 0)]
        public long Id { get; set; }

        [DataMember(Order = 1)]
        [SerializerHint("Name", null, false, false)]
        public string Name { get; set; } = null!;

        [DataMember(Order = 2)]
        [SerializerHint("Description", null, false, false)]
        public string Description { get; set; } = null!;

        /// <summary>
        /// Same rule as Service: equality and hash by name, ignoring case.
        /// </summary>
        public override bool Equals(object? obj)
        {
            var status = obj as ServiceStatus;

            if (status is not null)
            {
                return status.Name?.Equals(Name, StringComparison.OrdinalIgnoreCase) ?? false;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Name ?? string.Empty);
        }
    }

    public class ServiceCatalogDatabase : IPersistenceExtension
    {
        /// <summary>
        /// GetRequiredService throws if ServiceCatalogDatacontext was never registered.
        /// </summary>
        public void AddTables(PowerShellUniversal.Extensibility.IPluginTableService tableService, IServiceProvider serviceProvider)
        {
            var dbcontext = serviceProvider.GetRequiredService<ServiceCatalogDatacontext>();
            // Applies pending migrations first, so the ServiceRequests table exists before the EF
            // table below is created for it.
            dbcontext.Database.Migrate();

            // Services and statuses use in-memory tables, while requests are the only type stored
            // in the database.
            tableService.AddTable<Service>(new MemoryTable<Service>());
            tableService.AddTable<ServiceStatus>(new MemoryTable<ServiceStatus>());
            // The EF table gets the context type and the service provider rather than the context
            // instance resolved above.
            tableService.AddTable<ServiceRequest>(new PowerShellUniversal.Extensibility.EFTable<ServiceRequest>(typeof(ServiceCatalogDatacontext), serviceProvider));
        }
    }

    public class ServiceCatalogDatacontext : DbContext
    {
        public ServiceCatalogDatacontext() { }
        /// <summary>
        /// A connection string passed here takes precedence in OnConfiguring over the local
        /// default.
        /// </summary>
        public ServiceCatalogDatacontext(string connectionString)
        {
            _connectionString = connectionString;
        }

        /// <summary>
        /// %VAR% references in Data:ConnectionString are expanded from the environment; without the
        /// setting the local default is used.
        /// </summary>
        public ServiceCatalogDatacontext(IConfiguration configuration)
        {
            _connectionString = Environment.ExpandEnvironmentVariables(configuration.GetSection("Data")["ConnectionString"] ?? string.Empty);
        }


        /// <summary>
        /// Stays null with the parameterless constructor, which leads OnConfiguring to the default
        /// or to the exception.
        /// </summary>
        private readonly string? _connectionString;

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {

            // A non-empty string from either constructor wins, even if the options were already
            // configured elsewhere.
            if (!string.IsNullOrEmpty(_connectionString))
            {
                optionsBuilder.UseSqlServer(_connectionString, opts =>
                {
                    opts.EnableRetryOnFailure();
                    // Migration history goes to its own table in dbo, separate from EF Core's
                    // default history table.
                    opts.MigrationsHistoryTable("ServiceCatalogMigrationsHistory", "dbo");
                });
            }
            else if (!optionsBuilder.IsConfigured)
            {
                // Used only when there is no connection string and nothing has configured the
                // options; it connects to a local server with Windows authentication.
                optionsBuilder.UseSqlServer(@"Server=localhost;Database=universal;Trusted_Connection=True;TrustServerCertificate=True;", opts =>
                {
                    opts.EnableRetryOnFailure();
                    opts.MigrationsHistoryTable("ServiceCatalogMigrationsHistory", "dbo");
                });
            }
            else
            {
                // Reached only when there is no connection string but the options were already
                // configured by someone else.
                throw new Exception("No connection string specified.");
            }
        }

        /// <summary>
        /// The only mapped set, which matches the single table that the Init migration creates.
        /// </summary>
        public DbSet<ServiceRequest> ServiceRequests { get; set; } = null!;
    }

    public class ServiceCatalogPlugin : IPlugin
    {
        public string Name => "Service Catalog";

        public string Version => "1.0.0";

        public string Description => "";

        /// <summary>
        /// The yield iterator builds fresh feature objects each time the property is enumerated,
        /// and the database extension comes first.
        /// </summary>
        public IEnumerable<IFeature> Features
        {
            get
            {
                yield return new ServiceCatalogDatabase();
                yield return new ServiceCatalog.Resources.ServiceResource();
                yield return new ServiceCatalog.Resources.ServiceStatusResource();
                yield return new ServiceCatalog.Resources.ServiceRequestResource();
                yield return new ServiceCatalog.ServiceConfigFeature();
                // The Name "service-catalog" is the Category that ServiceResource sets, which
                // places the services resource under this category.
                yield return new ResourceCategoryFeature()
                {
                    Name = "service-catalog",
                    DisplayName = "Service Catalog",
                    Description = "Service Catalog",
                    Icon = "RecentActors"
                };
            }
        }
    }
}
