/*
 * Extends the public SetModules contract with repository listing, module search and saving,
 * discovery, and a query for new modules.
 */
using System.Management.Automation;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace PowerShellUniversal
{
    public interface IModuleService : IPublicModuleService
    {
        IEnumerable<string> GetRepositories();

        Task<IEnumerable<Module>> FindPsuModule(string searchText);

        IEnumerable<Module> FindModule(string repository, string searchText, bool prerelease);

        Task SaveModule(string repository, string name, string version, bool prerelease);

        /// <summary>
        /// synchronous and force both default to false. The overload without an environment offers
        /// only the synchronous flag.
        /// </summary>
        void DiscoverModules(ExecutionEnvironment environment, bool synchronous = false, bool force = false);

        void DiscoverModules(bool synchronous = false);

        Task<IEnumerable<Module>> GetNewPsuModules();
    }
}
