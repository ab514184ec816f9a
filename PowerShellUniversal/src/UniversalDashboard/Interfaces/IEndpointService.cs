using UniversalDashboard.Models;

namespace UniversalDashboard.Interfaces
{
    /// <summary>
    /// Holds the endpoints an app registers.
    /// </summary>
    public interface IEndpointService
    {
        void Register(AbstractEndpoint endpoint);
    }
}
