/*
 * Writes string contents to a file path asynchronously through a single method.
 */
using System.Threading.Tasks;

namespace PowerShellUniversal
{
    public interface IFileService
    {
        Task WriteAllTextAsync(string filePath, string contents);
    }
}
