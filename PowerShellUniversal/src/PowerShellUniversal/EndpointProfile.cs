/*
 * Times one endpoint run. The constructor starts a stopwatch, and disposing reports this profile
 * to the stats service a single time, so it fits a using block wrapped around the run.
 */
using System;
using System.Diagnostics;

namespace PowerShellUniversal
{
    public class EndpointProfile : IDisposable
    {
        private readonly IStatsService _statsService;
        private readonly Stopwatch _stopWatch;
        public Endpoint Endpoint { get; }
        /// <summary>
        /// These are Stopwatch timer ticks, whose length depends on Stopwatch.Frequency, not
        /// TimeSpan ticks.
        /// </summary>
        public long Elapsed => _stopWatch.ElapsedTicks;

        public EndpointProfile(Endpoint endpoint, IStatsService statsService)
        {
            _statsService = statsService;
            Endpoint = endpoint;
            _stopWatch = new Stopwatch();
            _stopWatch.Start();
        }

        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // The service is told before the stopwatch stops, so Elapsed read during
                    // EndTrackEndpoint covers the time up to that call.
                    _statsService.EndTrackEndpoint(this);
                    _stopWatch.Stop();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
