/*
 * Declares setting an endpoint's schedule from its model and removing a schedule by string id.
 */
using System.Threading.Tasks;
using UniversalDashboard.Models;

namespace UniversalDashboard.Interfaces
{
    public interface IScheduledEndpointManager
    {
        Task RemoveSchedule(string id);
        Task SetEndpointSchedule(AbstractEndpoint endpoint);
    }
}
