/*
 * Background job and schedule contract: enqueues expression-based jobs, optionally delayed,
 * computes schedule run times, schedules scripts, triggers events and schedules, and controls
 * background work per server.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using PowerShellUniversal;

namespace UniversalAutomation
{
    public interface IJobService
    {
        /// <summary>
        /// The job is an expression tree, not a delegate, so the call can be inspected and stored
        /// rather than run immediately.
        /// </summary>
        string Enqueue<T>(Expression<Func<T, Task>> jobExpression);
        string Enqueue<T>(Expression<Func<T, Task>> jobExpression, TimeSpan delay);
        DateTime? GetNextExecutionTime(Schedule schedule);
        /// <summary>
        /// This overload returns nothing, unlike the single-schedule form, which returns a nullable
        /// DateTime.
        /// </summary>
        void GetNextExecutionTime(IEnumerable<Schedule> schedules);
        void RemoveRecurringJob(string id);
        void ScheduleJob(Script script, Schedule schedule);
        /// <summary>
        /// Only eventType is required; metadata defaults to null, its name to "data" and
        /// skipLicenseCheck to false.
        /// </summary>
        Job[] TriggerEvent(EventType eventType, object metadata = null, string metadataName = "data", bool skipLicenseCheck = false);
        void TriggerSchedule(Schedule schedule);
        void CancelAllSchedules();
        void ToggleMaintenanceMode(string computer);
        string GetServerId(string computerName);
        int GetServerWorkerCount(string computerName);
        void StartBackgroundJobs();
        void StopBackgroundJobs();
        void StopBackgroundJobs(string computerName);
        void RemoveQueuedJobs(string jobs);
        void LoadOneTimeSchedules();
    }
}
