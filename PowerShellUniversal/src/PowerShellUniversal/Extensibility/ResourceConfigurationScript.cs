using System;
using System.Collections.Generic;
using UniversalAutomation.Services;

namespace PowerShellUniversal.Extensibility
{
    /// <summary>
    /// Keeps a plugin's resources of type T in a file under .universal, in step with the database.
    /// </summary>
    public class ResourceConfigurationScript<T> : ConfigurationScript<T> where T : IModel
    {
        public ResourceConfigurationScript(IServiceProvider serviceProvider, string fileName) : base(serviceProvider)
        {
            FileName = fileName;
        }

        public override string FileName { get; }

        protected override IEnumerable<T> GetExistingItems()
        {
            return Database.Get<T>();
        }
    }
}
