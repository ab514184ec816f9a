/*
 * Builds an EnvironmentConfig from a startup script and execution environment, and restarts
 * environments by name.
 */
using PowerShellUniversal;
using System.Threading.Tasks;

namespace Universal.Server.Services
{
    public interface IEnvironmentService
    {
        EnvironmentConfig GetEnvironmentConfig(string startUpScript, ExecutionEnvironment environment);
        Task RestartEnvironmentAsync(string name);
    }
}
