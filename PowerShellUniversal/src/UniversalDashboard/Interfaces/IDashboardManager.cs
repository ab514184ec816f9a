/*
 * Declares the contract for running dashboards. It can start or stop all of them, or start, stop,
 * restart and refresh one. It looks up a dashboard or its proxy by id, restarts by execution
 * environment, resets runspace pools and writes themes.
 */
using PowerShellUniversal;
using System.Security.Principal;
using System.Threading.Tasks;

namespace UniversalDashboard.Interfaces
{
    public interface IDashboardManager
    {
        void Start();
        void Stop();
        /// <summary>
        /// The proxy is keyed by the same long id that GetDashboard takes.
        /// </summary>
        IDashboardProxy GetDashboardProxy(long id);
        void Start(PowerShellUniversal.Dashboard dashboard);
        void Stop(PowerShellUniversal.Dashboard dashboard);
        Task Restart(PowerShellUniversal.Dashboard dashboard);
        Task Restart(PowerShellUniversal.ExecutionEnvironment environment);
        PowerShellUniversal.Dashboard GetDashboard(long id);
        Task Refresh(PowerShellUniversal.Dashboard dashboard);
        Task ResetRunspacePools();
        Task WriteTheme(PowerShellUniversal.Dashboard dashboard, PowerShellUniversal.Theme theme);
        void StopOnNode(PowerShellUniversal.Dashboard dashboard);
        void StartOnNode(PowerShellUniversal.Dashboard dashboard);
    }
}
