/*
 * Service contract with one call that sends a Modules collection.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace PowerShellUniversal
{
    [ServiceContract()]
    public interface IPublicModuleService
    {
        ValueTask SetModules(Modules modules);
    }
}
