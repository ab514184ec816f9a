using System;
using System.Threading.Tasks;
using UniversalAutomation.Common.Interfaces;
using System.Reflection;
using PowerShellUniversal;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using StackExchange.Profiling;

namespace UniversalAutomation.Services
{
    /// <summary>
    /// This class is used to read and write configuration scripts.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class ConfigurationScript<T> : IConfigurationScript where T : IModel
    {
        private readonly IConfigurationService _configService;
        private readonly IGitService _gitService;
        private Stack<T> _customItems = new Stack<T>();

        /// <summary>
        /// Gets the name of the .json file that stores the configuration information.
        /// </summary>
        public abstract string FileName { get; }

        /// <summary>
        /// Gets existing items from the database.
        /// </summary>
        /// <returns></returns>
        protected abstract IEnumerable<T> GetExistingItems();

        /// <summary>
        /// Gets the configuration object type.
        /// </summary>
        public Type Type { get => typeof(T); }

        /// <summary>
        /// Called before reading configuration scripts.
        /// </summary>
        /// <param name="initialSync">True when this is the initial sync of configuration scripts during boot.</param>
        protected virtual Task BeforeReadAsync(bool initialSync)
        {
            return Task.CompletedTask;
        }

        protected virtual Task OnWriteBeforeAsync(T item, Identity identity)
        {
            return Task.CompletedTask;
        }

        protected virtual Task OnWriteAfterAsync(T item)
        {
            return Task.CompletedTask;
        }

        protected virtual Task OnRemoveBeforeAsync(T item)
        {
            return Task.CompletedTask;
        }

        protected virtual Task OnRemoveAfterAsync(T item)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Called before all read actions have been performed.
        /// </summary>
        /// <param name="initialSync">True when this is the initial sync of configuration scripts during boot.</param>
        protected virtual Task OnReadBeforeAllAsync(bool initialSync)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Called when an update check has determined that an item should be deleted. Return false to not delete the item.
        /// </summary>
        /// <param name="item">The configuration item to be deleted.</param>
        protected virtual async Task<bool> OnReadBeforeDeleteAsync(T item)
        {
            await Task.CompletedTask;
            return true;
        }

        /// <summary>
        /// Called after an item has been deleted.
        /// </summary>
        protected virtual Task OnReadAfterDeleteAsync(T item)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Called when an update check has determined that an item should be added. Return false to not add the item.
        /// </summary>
        /// <param name="item">The configuration item that be added.</param>
        protected virtual async Task<bool> OnReadBeforeAddAsync(T item)
        {
            await Task.CompletedTask;
            return true;
        }

        /// <summary>
        /// Called after an item has been added.
        /// </summary>
        protected virtual Task OnReadAfterAddAsync(T item)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Called when an item is going to be updated. Return false to not update the item.
        /// </summary>
        /// <param name="item">The item that will be updated.</param>
        /// <param name="existingItem">The existing item that will be updated.</param>
        protected virtual async Task<bool> OnReadBeforeUpdateAsync(T item, T existingItem)
        {
            await Task.CompletedTask;
            return true;
        }

        /// <summary>
        /// Called when an item has been updated.
        /// </summary>
        /// <param name="item">The item that has been updated.</param>
        protected virtual Task OnReadAfterUpdateAsync(T item)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Called after all read actions have been performed.
        /// </summary>
        /// <param name="initialSync">True when this is the initial sync of configuration scripts during boot.</param>
        protected virtual Task OnReadAfterAllAsync(bool initialSync)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Called when the configuration script failed.
        /// </summary>
        protected virtual Task OnReadFailed()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns a list of default items to be added.
        /// </summary>
        protected virtual IEnumerable<T> GetDefaultItems()
        {
            return new T[0];
        }

        /// <summary>
        /// Gets the database reference.
        /// </summary>
        protected IDatabase Database { get; }
        /// <summary>
        /// Gets an instance of the logger specific to the type of configuration item.
        /// </summary>
        protected ILogger Logger { get; }

        protected string RepositoryPath { get => _configService.GetSetting(ConfigurationSetting.RepositoryPath); }
        
        
        /// <summary>
        /// Gets the current service provider.
        /// </summary>
        /// <returns></returns>
        protected IServiceProvider ServiceProvider { get; }

        /// <summary>
        /// Gets the feature that is required to modify this configuration item.
        /// </summary>
        protected virtual PowerShellUniversal.Features? Feature { get => null; }

        /// <summary>
        /// All dependencies are resolved from the provider, and this throws if any one of them is
        /// not registered.
        /// </summary>
        public ConfigurationScript(IServiceProvider serviceProvider)
        {
            _configService = serviceProvider.GetRequiredService<IConfigurationService>();
            Database = serviceProvider.GetRequiredService<IDatabase>();
            _gitService = serviceProvider.GetRequiredService<IGitService>();
            Logger = serviceProvider.GetRequiredService<ILogger<ConfigurationScript<T>>>();
            ServiceProvider = serviceProvider;
        }

        public ConfigurationScript(IConfigurationService configurationService,
                                   IDatabase database,
                                   IGitService gitService,
                                   ILogger<ConfigurationScript<T>> logger,
                                   IServiceProvider serviceProvider)
        {
            _configService = configurationService;
            Database = database;
            _gitService = gitService;
            Logger = logger;
            ServiceProvider = serviceProvider;
        }

        /// <summary>
        /// Determines whether this configuration should be read. Universal calls this during reads to prevent
        /// reading excess configurations. This defaults to true if not overridden.
        /// </summary>
        /// <param name="relativePath"></param>
        /// <returns></returns>
        public virtual bool ShouldRead(string relativePath)
        {
            using var scope = ServiceProvider.CreateScope();
            var featureService = scope.ServiceProvider.GetRequiredService<PowerShellUniversal.IFeaturesService>();
            var licenseService = scope.ServiceProvider.GetRequiredService<ILicenseService>();

            if (Feature != null)
            {
                if (featureService.IsFeatureDisabled(Feature.Value))
                    return false;
            }

            // Only the file at ".universal/FileName" inside the repository is accepted, and the
            // comparison ignores case. A disabled feature makes this return false for every path.
            return Path.Combine(".universal", FileName).Equals(relativePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// When this type's feature is disabled, the call does nothing and returns a completed
        /// task. Otherwise the object is cast to T, which throws if it is any other type.
        /// </summary>
        public Task WriteAsync(object item, Identity identity)
        {
            using var scope = ServiceProvider.CreateScope();
            var featureService = scope.ServiceProvider.GetRequiredService<PowerShellUniversal.IFeaturesService>();

            if (Feature != null)
            {
                if (featureService.IsFeatureDisabled(Feature.Value))
                    return Task.CompletedTask;
            }

            return WriteAsync((T)item, identity);
        }

        /// <summary>
        /// This method has the same feature gate and cast as WriteAsync.
        /// </summary>
        public Task RemoveAsync(object item, Identity identity)
        {
            using var scope = ServiceProvider.CreateScope();
            var featureService = scope.ServiceProvider.GetRequiredService<PowerShellUniversal.IFeaturesService>();

            if (Feature != null)
            {
                if (featureService.IsFeatureDisabled(Feature.Value))
                    return Task.CompletedTask;
            }

            return RemoveAsync((T)item, identity);
        }

        /// <summary>
        /// Writes the item to the JSON configuration file.
        /// </summary>
        /// <param name="item">The configuration item.</param>
        /// <param name="identity">Identity of the calling user.</param>
        protected virtual async Task WriteAsync(T item, Identity identity)
        {
            // A write aimed at a ReadOnly item is silently ignored, with no hooks called, no file
            // written and no commit made.
            if (GetExistingItems().Where(m => m.Id == item.Id).FirstOrDefault() is IConfigurationModel existingItem && existingItem.ReadOnly)
            {
                return;
            }

            var rootDirectory = Path.Combine(_configService.GetSetting(ConfigurationSetting.RepositoryPath), ".universal");

            if (!Directory.Exists(rootDirectory))
                Directory.CreateDirectory(rootDirectory);

            await OnWriteBeforeAsync(item, identity);

            using var scope = ServiceProvider.CreateScope();
            scope.ServiceProvider.GetRequiredService<IUrlValidator>().Validate(item);
            var settingsService = scope.ServiceProvider.GetRequiredService<IGitSettingsService>();

            using (MiniProfiler.Current.Step("ConfigurationScript.WriteAsync"))
            {
                // Read-only items are dropped before serializing because they come from a
                // different root and must not be written into this repository's file.
                var items = GetExistingItems().Where(m => !(m is IConfigurationModel cm && cm.ReadOnly)).ToList();
                // An item whose Id matches replaces the old entry in place, which keeps its
                // position in the file. An item with a new Id is appended to the end.
                var index = items.ToList().FindIndex(x => x.Id == item.Id);

                if (index >= 0)
                {
                    items[index] = item;
                }
                else
                {
                    items.Add(item);
                }

                var filePath = FileName;
                filePath = Path.Combine(rootDirectory, filePath);
                var serializer = scope.ServiceProvider.GetRequiredService<IPowerShellSerializer<T>>();

                using (MiniProfiler.Current.Step("ConfigurationScript.Serialize"))
                {
                    var contents = serializer.Serialize(items);

                    await WriteAllTextAsync(filePath, contents);

                    await OnWriteAfterAsync(item);

                    // Commits happen only in automatic git mode. If there are no settings, the
                    // null result means nothing is committed.
                    if (settingsService.GetSettings()?.Mode == GitMode.Automatic)
                    {
                        _gitService.StageAndCommit(identity);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the item from the JSON configuration file.
        /// </summary>
        /// <param name="item">The configuration item.</param>
        /// <param name="identity">Identity of the calling user.</param>
        protected virtual async Task RemoveAsync(T item, Identity identity)
        {
            using var scope = ServiceProvider.CreateScope();
            var settingsService = scope.ServiceProvider.GetRequiredService<IGitSettingsService>();

            // The item to remove is matched by Equals, not Id. The query is lazy and is evaluated
            // by Serialize below.
            var items = GetExistingItems()
                            .Where(m => !m.Equals(item))
                            .Where(m => !(m is IConfigurationModel cm && cm.ReadOnly));

            var rootDirectory = Path.Combine(_configService.GetSetting(ConfigurationSetting.RepositoryPath), ".universal");

            var filePath = FileName;
            filePath = Path.Combine(rootDirectory, filePath);
            var serializer = scope.ServiceProvider.GetRequiredService<IPowerShellSerializer<T>>();
            var contents = serializer.Serialize(items);

            // The new contents are already serialized at this point, so changes that
            // OnRemoveBeforeAsync makes to the item do not reach the file.
            await OnRemoveBeforeAsync(item);

            await WriteAllTextAsync(filePath, contents);

            await OnRemoveAfterAsync(item);

            if (settingsService.GetSettings()?.Mode == GitMode.Automatic)
            {
                _gitService.StageAndCommit(identity);
            }
        }

        /// <summary>
        /// Reads the JSON configuration file and updates the Universal configuration state.
        /// </summary>
        /// <param name="rootPath">The root path of the configuration file. This defaults to this the general configuration folder if not set.</param>
        /// <param name="initialSync">True when this is the initial sync of configuration files during boot.</param>
        public async Task<ConfigurationResult> ReadAsync(string rootPath = null, bool initialSync = false)
        {
            var result = new ConfigurationResult
            {
                Success = true
            };

            using var scope = ServiceProvider.CreateScope();
            var featureService = scope.ServiceProvider.GetRequiredService<IFeaturesService>();

            // A disabled feature skips the read entirely and still reports Success.
            if (Feature != null)
            {
                if (featureService.IsFeatureDisabled(Feature.Value))
                    return result;
            }

            try
            {
                using var resourceContext = PowerShellUniversal.LogContext.Resource(FileName);
                Logger.LogDebug($"Reading configuration file {FileName}");

                if (rootPath == null)
                {
                    rootPath = _configService.GetSetting(ConfigurationSetting.RepositoryPath);
                }

                // Reading from any root other than the configured repository path is treated as
                // read-only. In that case items are added but never deleted or updated, and the
                // items read are flagged ReadOnly.
                var readOnly = !rootPath.EqualsIgnoreCase(_configService.GetSetting(ConfigurationSetting.RepositoryPath));

                var rootDirectory = Path.Combine(rootPath, ".universal");
                var filePath = Path.Combine(rootDirectory, FileName);

                await BeforeReadAsync(initialSync);

                var exists = false;

                if (File.Exists(filePath))
                {
                    // FileShare.ReadWrite lets the file be read while another process still has it
                    // open for writing.
                    using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (var sr = new StreamReader(fs))
                        {
                            // A file that exists but holds only an empty string counts as missing,
                            // which lets the default-seeding path run.
                            exists = !string.IsNullOrEmpty(sr.ReadToEnd());
                        }
                    }
                }

                // Defaults are inserted only when all three are true: the file is missing or
                // empty, nothing was pushed through PushItem, and the database holds no items of
                // this type. Any one of these is enough to skip seeding.
                if (!exists && _customItems.Count <= 0 && !GetExistingItems().Any())
                {
                    Logger.LogDebug($"File doesn't exist or is empty. Setting default items.");

                    foreach (var item in GetDefaultItems())
                    {
                        Database.Insert(item);
                    }

                    // If the defaults produced no items, the method returns without calling
                    // OnReadAfterAllAsync.
                    if (!GetExistingItems().Any())
                    {
                        return result;
                    }

                    await OnReadAfterAllAsync(initialSync);

                    return result;
                }

                var fileItems = new List<T>();

                if (exists)
                {
                    Logger.LogDebug($"File exists. Deserializing items.");

                    var deserializer = scope.ServiceProvider.GetRequiredService<IPowerShellSerializer<T>>();

                    using var userScope = PowerShellUniversal.LogContext.UserScope();
                    fileItems = deserializer.Deserialize(filePath, rootPath, true).ToList();

                    if (readOnly)
                    {
                        // Items are flagged ReadOnly so that later writes and removes leave them
                        // out of the file and WriteAsync refuses to change them.
                        fileItems.OfType<PowerShellUniversal.IConfigurationModel>().ToList().ForEach(m => m.ReadOnly = true);
                    }
                }

                // Pushed items are drained here, so each one is merged in by a single read only.
                // Because the stack pops in reverse, the last item pushed is added first.
                while (_customItems.Any())
                {
                    fileItems.Add(_customItems.Pop());
                }

                // When the file is missing or empty and the database is empty, there is nothing to
                // delete. This path stops before any hooks run.
                if (!fileItems.Any() && GetExistingItems().Any() == false && exists == false)
                {
                    Logger.LogDebug($"No changes");
                    return result;
                }


                await OnReadBeforeAllAsync(initialSync);

                var existingItems = GetExistingItems().ToList();

                // Membership in these three sets goes through T.Equals, not Id, so how the model
                // defines equality decides which items count as added, updated or deleted. The
                // queries are lazy and are evaluated inside the loops below.
                var deleted = existingItems.Where(m => !fileItems.Contains(m));
                var added = fileItems.Where(m => !existingItems.Contains(m));
                var updated = fileItems.Where(m => existingItems.Contains(m));

                // Read only doesn't delete items
                if (!readOnly)
                {
                    foreach (var item in deleted)
                    {

                        if (await OnReadBeforeDeleteAsync(item))
                        {
                            Database.Delete(item);
                            await OnReadAfterDeleteAsync(item);
                        }
                    }
                }

                foreach (var item in added)
                {
                    if (await OnReadBeforeAddAsync(item))
                    {
                        Database.Insert(item);
                        await OnReadAfterAddAsync(item);
                    }
                }

                if (readOnly == false)
                {
                    // Only properties marked with SerializerHintAttribute are copied onto the
                    // stored item; every other property on the database object keeps its current
                    // value during an update.
                    var usableProperties = typeof(T).GetProperties().Where(m => m.GetCustomAttributes(false).Any(x => x is SerializerHintAttribute)).ToArray();

                    foreach (var item in updated)
                    {
                        if (!(item is IConfigurationModel cm && cm.ReadOnly))
                        {
                            // The database instance is the one kept and updated, so its Id and any
                            // state that is not serialized survive the sync.
                            var existingItem = existingItems.First(x => x.Equals(item));

                            if (await OnReadBeforeUpdateAsync(item, existingItem))
                            {
                                foreach (var prop in usableProperties)
                                {
                                    prop.SetValue(existingItem, prop.GetValue(item));
                                }

                                Database.Update(existingItem);
                                await OnReadAfterUpdateAsync(existingItem);
                            }
                        }
                    }
                }

                await OnReadAfterAllAsync(initialSync);
            }
            catch (Exception ex)
            {
                await OnReadFailed();
                Logger.LogError(ex, $"Failed to read configuration file. {FileName}");
                await scope.ServiceProvider.GetRequiredService<INotificationService>().ConfigurationError(FileName, ex.Message);
                result.Success = false;
                result.Error = ex.Message;
            }

            return result;
        }

        protected async Task WriteAllTextAsync(string filePath, string contents)
        {
            using var scope = ServiceProvider.CreateScope();
            var fileService = scope.ServiceProvider.GetRequiredService<IFileService>();
            var configService = scope.ServiceProvider.GetRequiredService<IUniversalConfigurationService>();

            using (MiniProfiler.Current.Step("WriteAllTextAsync"))
            {
                await Task.CompletedTask;

                var info = new FileInfo(filePath);

                if (!info.Directory.Exists)
                {
                    info.Directory.Create();
                }

                if (File.Exists(filePath))
                {
                    var fileContents = File.ReadAllText(filePath);

                    // Any user region marked PSUHeader or PSUFooter in the current file is carried
                    // over: the header goes before the new contents and the footer after them. The
                    // match ignores case, and each region runs up to the first #endregion that
                    // follows its marker.
                    var psuHeaderIndex = fileContents.IndexOf("#region PSUHeader", StringComparison.OrdinalIgnoreCase);

                    if (psuHeaderIndex > -1)
                    {
                        // If there is no #endregion after the marker, IndexOf returns -1. The
                        // computed length is then wrong and Substring throws.
                        var psuHeaderEnd = fileContents.IndexOf("#endregion", psuHeaderIndex, StringComparison.OrdinalIgnoreCase);
                        var header = fileContents.Substring(psuHeaderIndex, psuHeaderEnd - psuHeaderIndex + "#endregion".Length);
                        contents = header + Environment.NewLine + contents;
                    }

                    var psuFooterIndex = fileContents.IndexOf("#region PSUFooter", StringComparison.OrdinalIgnoreCase);

                    if (psuFooterIndex > -1)
                    {
                        var psuFooterEnd = fileContents.IndexOf("#endregion", psuFooterIndex, StringComparison.OrdinalIgnoreCase);
                        var footer = fileContents.Substring(psuFooterIndex, psuFooterEnd - psuFooterIndex + "#endregion".Length);
                        contents = contents + Environment.NewLine + footer;
                    }
                }

                await fileService.WriteAllTextAsync(filePath, contents);

                // The hash of the written file is cached here, presumably so the server can tell
                // its own writes apart from outside edits.
                configService.CacheFileHash(filePath);
            }
        }

        /// <summary>
        /// A rooted path is only normalized. A relative path is resolved under basePath when one is
        /// given, and then under the repository path. Leading separators are trimmed so
        /// Path.Combine does not discard the earlier parts. For example, with repository path
        /// "/repo", basePath "/scripts" and path "/a.ps1", the result is "/repo/scripts/a.ps1",
        /// before normalization.
        /// </summary>
        protected string GetItemPath(string path, string basePath = null)
        {
            if (!Path.IsPathRooted(path))
            {
                if (!String.IsNullOrEmpty(basePath))
                {
                    path = Path.Combine(basePath.TrimStart(Path.DirectorySeparatorChar), path.TrimStart(Path.DirectorySeparatorChar));
                }

                path = Path.Combine(_configService.GetSetting(ConfigurationSetting.RepositoryPath), path.TrimStart(Path.DirectorySeparatorChar));
            }

            return path.NormalizePath();
        }

        /// <summary>
        /// This is a convience method used to add an item in code.
        /// </summary>
        public void PushItem(object item)
        {
            _customItems.Push((T)item);
        }

        /// <summary>
        /// Resets the Universal global configuration state. Removes all applications, users, API keys, etc.
        /// </summary>
        public virtual async Task ResetAsync()
        {
            await Task.CompletedTask;
            // Every item of this type is deleted from the database, while the configuration file
            // is left untouched.
            GetExistingItems().ToList().ForEach(m => Database.Delete(m));
        }
    }
}
