using System;
using PowerShellUniversal.Extensibility;

namespace PowerShellUniversal
{
    /// <summary>
    /// A plugin feature that stores models: the host hands it the table registry once its services
    /// are built.
    /// </summary>
    public interface IPersistenceExtension : IFeature
    {
        void AddTables(IPluginTableService tableService, IServiceProvider serviceProvider);
    }
}
