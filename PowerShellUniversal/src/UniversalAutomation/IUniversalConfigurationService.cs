/*
 * Configuration sync contract: writes and removes items for an acting identity, syncs everything,
 * a root path or one model type, reads single files, edits raw file content, toggles auto-reload
 * and reports status per type.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PowerShellUniversal;
using UniversalAutomation.Services;

namespace UniversalAutomation
{
    public interface IUniversalConfigurationService : IDisposable
    {
        /// <summary>
        /// The AndSync variants are generic over IModel, while WriteAsync and RemoveAsync accept
        /// any object.
        /// </summary>
        Task<ConfigurationResult> WriteAndSyncAsync<T>(T item, Identity identity) where T : IModel;
        Task WriteAsync(object item, Identity identity);
        /// <summary>
        /// Only this overload can flag an initial sync, and initialSync defaults to false.
        /// </summary>
        Task SyncAsync(bool initialSync = false);
        Task SyncAsync(string rootPath);
        Task ReadAsync(string configurationFile);
        Task Reset();
        Task SyncAsync<T>() where T : IModel;
        Task RemoveAsync(object item, Identity identity);
        Task RemoveAndSyncAsync<T>(T item, Identity identity) where T : IModel;
        System.Collections.Generic.IEnumerable<string> GetConfigurationFiles();
        Task<string> GetConfigurationFileContentAsync(string file);
        Task WriteConfigurationFileAsync(string file, string content);
        void EnableAutoReload();
        void DisableAutoReload();
        Task NotifyChange(string fileName);
        ConfigurationResult GetStatus(string type);
        void RunInitializationScript();
        void QueueModuleSync(Module module);
        void RegisterConfigurationScript(IConfigurationScript configurationScript);
        void CacheFileHash(string filePath);
    }
}
