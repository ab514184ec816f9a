/*
 * Lists installed PowerShell versions, resolves a specifier string to an ExecutionEnvironment, and
 * reports whether Windows compatibility is enabled.
 */
using System.Collections.Generic;
using PowerShellUniversal;

namespace UniversalAutomation
{
    public interface IPowerShellResolver
    {
        IEnumerable<PowerShellVersion> GetInstalledVersions();
        ExecutionEnvironment GetPowerShellVersion(string specifier);
        bool WindowsCompatEnabled();
    }
}
