/*
 * Usage statistics: TrackEndpoint returns a profile to pass to EndTrackEndpoint, and dashboard
 * connections are incremented and decremented.
 */
namespace PowerShellUniversal
{
    public interface IStatsService
    {
        void Initialize();
        EndpointProfile TrackEndpoint(Endpoint endpoint);
        void EndTrackEndpoint(EndpointProfile endpoint);
        void IncrementDashboardConnection(Dashboard dashboard);
        void DecrementDashboardConnection(Dashboard dashboard);
    }
}
