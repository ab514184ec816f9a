/*
 * A named, module-backed secret vault with a Supported flag. Unlock and Configure both act through
 * a PowerShell instance and a configuration service.
 */
using System.Management.Automation;

namespace PowerShellUniversal
{
    public interface ISecretVault
    {
        string Name { get; }

        string Module { get; }

        bool Supported { get; }

        void Unlock(PowerShell powerShell, IConfigurationService configurationService);

        void Configure(PowerShell powerShell, IConfigurationService configurationService);
    }
}
