/*
 * Outgoing notifications: license, stats and update changes, job lifecycle events, job output and
 * logs, tag deletion, connection ids and configuration errors.
 */
using PowerShellUniversal;
using System.Threading.Tasks;

namespace UniversalAutomation.Common.Interfaces
{
    public interface INotificationService
    {
        Task LicenseChanged();
        Task StatsChanged();
        Task UpdateAvailable();

        Task JobStarted(Job job);
        /// <summary>
        /// Canceled and canceling take a job identifier string rather than a Job object.
        /// </summary>
        Task JobCanceled(string job);
        Task JobFailed(Job job);
        Task JobCompleted(Job job);
        Task JobCanceling(string job);
        /// <summary>
        /// JobWaitingOnFeedback, JobRunning and JobProgress return void, so callers have nothing to
        /// await.
        /// </summary>
        void JobWaitingOnFeedback(JobFeedback jobFeedback);
        void JobRunning(Job job);
        Task SendJobStreamOutput(string outputToStream);
        Task SendJobPipelineOutput(string pipelineOutput);
        Task SendNotification(Notification notification);
        Task SendJobLog(string jobLog);
        void JobProgress(Job job);
        Task TagDeleted(string tag);
        Task SendConnectionId(string connectionId);
        Task ConfigurationError(string fileName, string message);
    }
}
