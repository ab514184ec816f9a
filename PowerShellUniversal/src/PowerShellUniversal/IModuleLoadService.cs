/*
 * Loads modules for a given execution environment through one method with no return value.
 */
using UniversalAutomation;

namespace PowerShellUniversal
{
    public interface IModuleLoadService
    {
        void LoadModules(ExecutionEnvironment environment);
    }
}
