using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using PowerShellUniversal;
using PowerShellUniversal.Extensibility;
using UniversalAutomation;
using UniversalAutomation.Common.Interfaces;
using UniversalAutomation.Services;

namespace StandInServer
{
    /// <summary>
    /// Loads plugins the way the server does: their services go into a container, their resources
    /// and configuration scripts into the store, their tables into the table registry.
    /// plugin &lt;plugin.dll&gt; [--connection-string text] [--config folder] prints what it loaded.
    /// </summary>
    public static class PluginHost
    {
        public static int Run(ServerState state, Arguments arguments)
        {
            var plugins = Load(arguments.File(0));
            var provider = BuildServices(state, plugins, arguments.Get("--connection-string"), arguments.Get("--config"));

            foreach (var plugin in plugins)
            {
                state.Print($"plugin {plugin.Name} {plugin.Version}");
                foreach (var feature in plugin.Features)
                {
                    Print(state, feature);
                }

                foreach (var persistence in plugin.Features.OfType<IPersistenceExtension>())
                {
                    try
                    {
                        persistence.AddTables(state.Resources, provider);
                    }
                    catch (Exception ex)
                    {
                        state.Print($"tables of {persistence.GetType().Name} failed: {ex.Message}");
                    }
                }
            }

            foreach (var table in state.Resources.GetTables())
            {
                state.Print($"table {table.Key.Name}: {table.Value.GetType().Name.Split('`')[0]}");
            }

            Register(state, plugins, provider);
            foreach (var script in state.Resources.Scripts.Values)
            {
                state.Print($"{script.Type.Name}: {state.Resources.Handle(RequestType.Get, script.Type.Name, 0, null)}");
            }

            return 0;
        }

        /// <summary>
        /// Creates every IPlugin of the assembly. Its dependencies load from its own folder, as its
        /// deps.json names them for this platform.
        /// </summary>
        public static List<IPlugin> Load(string path)
        {
            var resolver = new AssemblyDependencyResolver(path);
            AssemblyLoadContext.Default.Resolving += (context, name) => resolver.ResolveAssemblyToPath(name) is string file ? context.LoadFromAssemblyPath(file) : null;
            return AssemblyLoadContext.Default.LoadFromAssemblyPath(path).GetExportedTypes()
                .Where(m => typeof(IPlugin).IsAssignableFrom(m) && !m.IsAbstract)
                .Select(m => (IPlugin)Activator.CreateInstance(m))
                .ToList();
        }

        /// <summary>
        /// With a configuration folder, each resource that keeps a file is read from it, as the
        /// server does when it starts, and written through to it from then on.
        /// </summary>
        public static void Register(ServerState state, IEnumerable<IPlugin> plugins, IServiceProvider provider)
        {
            if (state.Resources.RepositoryPath == null)
            {
                return;
            }

            foreach (var feature in plugins.SelectMany(m => m.Features))
            {
                var script = GetModelType(feature) == null ? null : (IConfigurationScript)feature.GetType().GetMethod("GetScript").Invoke(feature, new object[] { provider });
                if (script != null)
                {
                    state.Resources.Scripts[script.Type] = script;
                    var result = script.ReadAsync(state.Resources.RepositoryPath, true).Result;
                    state.Print($"read {script.FileName}: {(result.Success ? "ok" : result.Error)}");
                }
            }
        }

        public static IServiceProvider BuildServices(ServerState state, IEnumerable<IPlugin> plugins, string connectionString, string configFolder)
        {
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string> { ["Data:ConnectionString"] = connectionString }).Build();
            var services = new ServiceCollection();
            services.AddSingleton<IConfiguration>(configuration);
            services.AddLogging();
            foreach (var feature in plugins.SelectMany(m => m.Features).OfType<IServiceProviderFeature>())
            {
                feature.AddServices(services, configuration);
            }

            state.Resources.RepositoryPath = configFolder == null ? null : Path.GetFullPath(configFolder);
            services.AddSingleton(PlainService.Create<IConfigurationService>((nameof(IConfigurationService.GetSetting), (Func<ConfigurationSetting, string>)(setting => setting == ConfigurationSetting.RepositoryPath ? state.Resources.RepositoryPath : null))));
            services.AddSingleton(MemoryDatabase.Create(state.Resources));
            services.AddSingleton(PlainService.Create<IGitService>());
            services.AddSingleton(PlainService.Create<IGitSettingsService>((nameof(IGitSettingsService.GetSettings), (Func<GitSettings>)(() => null))));
            services.AddSingleton(PlainService.Create<IFeaturesService>((nameof(IFeaturesService.IsFeatureDisabled), (Func<Features, bool>)(feature => false))));
            // This license service answers false to every check whatever license is installed,
            // unlike the server's, which answers from the license actually installed.
            services.AddSingleton(PlainService.Create<ILicenseService>(
                (nameof(ILicenseService.IsLicensed), (Func<bool>)(() => false)),
                (nameof(ILicenseService.IsLicensedFeature), (Func<Feature, bool>)(feature => false)),
                (nameof(ILicenseService.IsDeveloperLicense), (Func<bool>)(() => false))));
            services.AddSingleton(PlainService.Create<IUrlValidator>((nameof(IUrlValidator.Validate), (Action<object>)(item => { }))));
            services.AddSingleton(PlainService.Create<IFileService>((nameof(IFileService.WriteAllTextAsync), (Func<string, string, Task>)((path, contents) => File.WriteAllTextAsync(path, contents)))));
            var hashes = new Dictionary<string, string>();
            services.AddSingleton(PlainService.Create<IUniversalConfigurationService>((nameof(IUniversalConfigurationService.CacheFileHash), (Action<string>)(path => hashes[path] = Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(File.ReadAllBytes(path)))))));
            services.AddSingleton(PlainService.Create<INotificationService>((nameof(INotificationService.ConfigurationError), (Func<string, string, Task>)((file, message) =>
            {
                state.Print($"configuration error in {file}: {message}");
                return Task.CompletedTask;
            }))));
            services.AddSingleton(typeof(IPowerShellSerializer<>), typeof(JsonSerializer<>));
            return services.BuildServiceProvider();
        }

        private static Type GetModelType(IFeature feature)
        {
            for (var type = feature.GetType(); type != null; type = type.BaseType)
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(ResourceFeature<>))
                {
                    return type.GetGenericArguments()[0];
                }
            }

            return null;
        }

        private static void Print(ServerState state, IFeature feature)
        {
            var modelType = GetModelType(feature);
            if (modelType != null)
            {
                var properties = (ResourceProperties)feature.GetType().GetProperty("Properties").GetValue(feature);
                state.Print($"resource {properties.Name} \"{properties.DisplayName}\" type={feature.GetType().GetProperty("Type").GetValue(feature)} model={modelType.Name} category={properties.Category} icon={properties.Icon} menu={properties.DisplayInMenu}");
                foreach (var field in properties.Fields)
                {
                    state.Print($"  field {field.Name} \"{field.DisplayName}\" {field.Type}{(field.Required ? " required" : string.Empty)}{(field.ResourceType == null ? string.Empty : $" of {field.ResourceCategory}/{field.ResourceType}")}{(field.MultiSelect ? " multiple" : string.Empty)}");
                }
            }
            else if (feature is ResourceCategoryFeature category)
            {
                state.Print($"category {category.Name} \"{category.DisplayName}\" icon={category.Icon}");
            }
            else
            {
                state.Print($"feature {feature.GetType().Name}");
            }
        }

        /// <summary>
        /// The server's serializer writes PowerShell; this plain one keeps the items as JSON.
        /// #region blocks a user keeps in the file are skipped on reading.
        /// </summary>
        private class JsonSerializer<T> : IPowerShellSerializer<T>
        {
            public string Serialize(IEnumerable<T> model) => JsonConvert.SerializeObject(model, Formatting.Indented);

            public IEnumerable<T> Deserialize(string script, string rootPath, bool notifyOnError = true)
            {
                return JsonConvert.DeserializeObject<List<T>>(Regex.Replace(File.ReadAllText(script), @"(?s)#region.*?#endregion", string.Empty));
            }

            public string SerializeHashtable(object obj, int depth = 0) => throw new NotSupportedException();
        }
    }
}
