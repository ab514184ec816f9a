/*
 * Per-type configuration handler: Type and FileName identify it and ShouldRead filters relative
 * paths; it also reads from a root path, writes, removes, pushes items and resets.
 */
using System;
using System.Threading.Tasks;
using PowerShellUniversal;

namespace UniversalAutomation.Services
{
    public interface IConfigurationScript
    {
        void PushItem(object item);
        Task<ConfigurationResult> ReadAsync(string rootPath, bool initialSync = false);
        Task WriteAsync(object item, Identity identity);
        Task RemoveAsync(object item, Identity identity);
        Type Type { get; }
        string FileName { get; }
        bool ShouldRead(string relativePath);
        Task ResetAsync();
    }
}
