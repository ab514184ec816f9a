using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using PowerShellUniversal;
using PowerShellUniversal.Extensibility;
using UniversalAutomation.Services;

namespace StandInServer
{
    /// <summary>
    /// The stand-in server's database: a table per model type, a MemoryTable unless a plugin
    /// registers its own. Resource requests work on it by type name, and a resource with a
    /// configuration script is written through to its file and read back.
    /// </summary>
    public class ResourceStore : IPluginTableService
    {
        private readonly Dictionary<Type, object> _tables = new Dictionary<Type, object>();

        public Dictionary<Type, IConfigurationScript> Scripts { get; } = new Dictionary<Type, IConfigurationScript>();

        public string RepositoryPath { get; set; }

        public MemoryLogging Logging { get; } = new MemoryLogging();

        public Dictionary<Type, object> GetTables() => _tables;

        public void AddTable<T>(ITable<T> table) where T : IModel
        {
            lock (_tables)
            {
                _tables[typeof(T)] = table;
            }
        }

        public ITable<T> GetTable<T>() where T : IModel
        {
            lock (_tables)
            {
                if (!_tables.TryGetValue(typeof(T), out var table))
                {
                    _tables[typeof(T)] = table = new MemoryTable<T>();
                }

                return (ITable<T>)table;
            }
        }

        /// <summary>
        /// Creates, reads, updates or deletes resources of the named model type; answers with JSON.
        /// </summary>
        public string Handle(RequestType requestType, string typeName, long id, string body)
        {
            var type = _tables.Keys.Concat(AppDomain.CurrentDomain.GetAssemblies().Where(m => !m.IsDynamic).SelectMany(GetTypes))
                .FirstOrDefault(m => m.Name == typeName && typeof(IModel).IsAssignableFrom(m) && !m.IsAbstract)
                ?? throw new ArgumentException($"Unknown resource type {typeName}.");

            try
            {
                return (string)typeof(ResourceStore).GetMethod(nameof(Handle), BindingFlags.NonPublic | BindingFlags.Instance).MakeGenericMethod(type).Invoke(this, new object[] { requestType, id, body });
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        private string Handle<T>(RequestType requestType, long id, string body) where T : IModel
        {
            var table = GetTable<T>();
            Scripts.TryGetValue(typeof(T), out var script);
            T item;
            switch (requestType)
            {
                case RequestType.Create:
                    item = JsonConvert.DeserializeObject<T>(body);
                    item.Id = 0;
                    table.Insert(item);
                    break;
                case RequestType.Update:
                    item = JsonConvert.DeserializeObject<T>(body);
                    table.Update(item);
                    break;
                case RequestType.Delete:
                    item = table.Get(id);
                    table.Delete(item);
                    script?.RemoveAsync(item, null).Wait();
                    script?.ReadAsync(RepositoryPath).Wait();
                    return null;
                default:
                    return JsonConvert.SerializeObject(id == 0 ? (object)table.Get() : table.Get(id));
            }

            script?.WriteAsync(item, null).Wait();
            script?.ReadAsync(RepositoryPath).Wait();
            return JsonConvert.SerializeObject(table.Get(item.Id));
        }

        private static IEnumerable<Type> GetTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetExportedTypes();
            }
            catch (Exception)
            {
                return Type.EmptyTypes;
            }
        }
    }
}
