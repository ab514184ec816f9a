/*
 * Plugin registry contract: load or register plugins, initialize them with a service provider, and
 * query their features by IFeature type.
 */
using System;
using System.Collections.Generic;

namespace PowerShellUniversal.Extensibility
{
    public interface IPluginService
    {
        IEnumerable<IPlugin> Plugins { get; }
        void LoadPlugins();
        void RegisterPlugin(IPlugin plugin);
        void InitializePlugins(IServiceProvider serviceProvider);
        IEnumerable<T> GetFeatures<T>() where T : IFeature;
    }
}
