/*
 * Names a PowerShell version with a Path and arguments; ToString returns the version text, and
 * equality uses only Version, ignoring case.
 */
using System;
using System.Management.Automation;

namespace PowerShellUniversal
{
    [SerializerHint("New-PSUPowerShellVersion")]
    public class PowerShellVersion : IModel
    {
        public PowerShellVersion(string version)
        {
            Version = version;
        }

        public PowerShellVersion()
        {
        }

        public long Id { get; set; }

        [SerializerHint ("Version")]
        public string Version { get; set; }

        [SerializerHint("Path")]
        public string Path { get; set; }

        public string[] Arguments { get; set; }

        public override string ToString()
        {
            return Version;
        }

        public override bool Equals(object obj)
        {
            // Two instances with a null Version are equal, and the hash treats null as empty, so
            // they also hash alike. Path and Arguments never affect equality.
            return obj is PowerShellVersion version &&
                string.Equals(version.Version, Version, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Version ?? string.Empty);
        }
    }
}
