/*
 * Runs health checks either locally or on all nodes; neither call returns a result.
 */
namespace PowerShellUniversal
{
    public interface IHealthCheckService
    {
        void RunChecks();

        void RunChecksOnAllNodes();
    }
}
