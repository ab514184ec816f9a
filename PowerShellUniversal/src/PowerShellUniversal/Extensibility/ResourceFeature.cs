using System;
using UniversalAutomation.Services;

namespace PowerShellUniversal.Extensibility
{
    /// <summary>
    /// A kind of resource a plugin adds to the server, stored as models of type T, with the form
    /// the server shows for it.
    /// </summary>
    public abstract class ResourceFeature<T> : IFeature where T : IModel
    {
        public ResourceProperties Properties { get; } = new ResourceProperties();

        public abstract ResourceType Type { get; }

        /// <summary>
        /// The configuration script that keeps the resources in a file, if they are kept in one.
        /// </summary>
        public virtual IConfigurationScript GetScript(IServiceProvider serviceProvider)
        {
            return null;
        }
    }
}
