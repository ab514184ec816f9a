/*
 * Looks up a script by path, first as given and then with each forward slash turned into a
 * backslash, so "a/b.ps1" also matches "a\b.ps1". If neither matches, it tries the script Name,
 * and it returns null when nothing matches.
 */
using System;
using System.Linq;
namespace PowerShellUniversal
{
    public static class ITableExtensions
    {
        public static Script GetScript(this ITable<Script> scripts, string fullPath)
        {
            using var byPath = scripts.Where(m => m.FullPath.Equals(fullPath, StringComparison.OrdinalIgnoreCase) ||
                m.FullPath.Equals(fullPath.Replace("/", "\\"), StringComparison.OrdinalIgnoreCase));
            var script = byPath.FirstOrDefault();

            if (script == null)
            {
                // Runs only when no path matched, so a path match always wins over a name match.
                using var byName = scripts.Where(m => m.Name.Equals(fullPath, StringComparison.OrdinalIgnoreCase));
                script = byName.FirstOrDefault();
            }

            return script;
        }
    }
}
