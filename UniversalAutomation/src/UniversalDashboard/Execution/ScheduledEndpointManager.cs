using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using UniversalDashboard.Interfaces;
using UniversalDashboard.Models;

namespace UniversalDashboard.Execution
{
    /// <summary>
    /// Keeps the endpoints an app schedules while the app runs. The endpoints of this code carry
    /// no schedule of their own, so none is started here.
    /// </summary>
    public class ScheduledEndpointManager : IScheduledEndpointManager
    {
        private readonly ConcurrentDictionary<string, AbstractEndpoint> _scheduled = new ConcurrentDictionary<string, AbstractEndpoint>();

        public ScheduledEndpointManager(PowerShellExecutionService executionService, EndpointService endpointService, int timeout)
        {
        }

        public Task StartAsync(CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            _scheduled.Clear();
            return Task.CompletedTask;
        }

        public Task SetEndpointSchedule(AbstractEndpoint endpoint)
        {
            _scheduled[endpoint.Name] = endpoint;
            return Task.CompletedTask;
        }

        public Task RemoveSchedule(string id)
        {
            _scheduled.TryRemove(id, out _);
            return Task.CompletedTask;
        }
    }
}
