using System.IO;

namespace UniversalDashboard.Services
{
    /// <summary>
    /// Finds the files an app serves, such as images, in the agent's working folder.
    /// </summary>
    public class AssetService
    {
        public static AssetService Instance { get; } = new AssetService();

        /// <summary>
        /// The full path of the asset, or null when there is no such file.
        /// </summary>
        public string FindAsset(string fileName)
        {
            var path = Path.GetFullPath(fileName);
            return File.Exists(path) ? path : null;
        }
    }
}
