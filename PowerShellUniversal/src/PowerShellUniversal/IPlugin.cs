/*
 * Describes a plugin by name, version and description, and exposes the features it contributes.
 */
using System.Collections.Generic;
using UniversalAutomation;

namespace PowerShellUniversal
{
    public interface IPlugin
    {
        string Name { get; }

        string Version { get; }

        string Description { get; }

        IEnumerable<IFeature> Features { get; }
    }
}
