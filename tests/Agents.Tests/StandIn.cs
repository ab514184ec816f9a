using System.IO;
using StandInServer;

namespace Agents.Tests
{
    /// <summary>
    /// Runs a stand-in server command, which starts its agent in pwsh, and returns what it printed.
    /// </summary>
    public static class StandIn
    {
        public static string Run(params string[] args) => Run(TextReader.Null, args);

        public static string Run(TextReader input, params string[] args)
        {
            var output = new StringWriter();
            Program.Run(args, output, input);
            return output.ToString();
        }

        /// <summary>
        /// Writes a file into a new folder under the temp folder and returns its path.
        /// </summary>
        public static string WriteFile(string name, string content)
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, content);
            return path;
        }
    }
}
