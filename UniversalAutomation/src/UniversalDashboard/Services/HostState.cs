using UniversalDashboard.Execution;

namespace UniversalDashboard.Services
{
    /// <summary>
    /// The app's services that its runspaces are created with.
    /// </summary>
    public class HostState
    {
        public EndpointService EndpointService { get; set; }

        public DashboardHubProxy DashboardHub { get; set; }

        public StateRequestService StateRequestService { get; set; }

        public bool DisableInteractiveHost { get; set; }
    }
}
