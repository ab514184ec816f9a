using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Microsoft.AspNetCore.Http;

namespace PowerShellUniversal
{
    /// <summary>
    /// Represents a PowerShell Universal job.
    /// </summary>
    [DataContract]
    public class Job : IModel
    {
        /// <summary>
        /// Id of the job
        /// </summary>
        [DataMember(Order = 1)] public long Id { get; set; }
        /// <summary>
        /// The time a job was created.
        /// </summary>
        [DataMember(Order = 2)] public DateTime CreatedTime { get; set; }
        /// <summary>
        /// The time a job was started.
        /// </summary>
        [DataMember(Order = 3)] public DateTime StartTime { get; set; }
        /// <summary>
        /// The time a job ended
        /// </summary>
        [DataMember(Order = 4)] public DateTime EndTime { get; set; }
        /// <summary>
        /// The current status of the job.
        /// </summary>
        [DataMember(Order = 5)] public JobStatus Status { get; set; }
        /// <summary>
        /// Raw output of the job.
        /// </summary>
        [DataMember(Order = 6)] public string Output { get; set; }
        /// <summary>
        /// The script associated with the job.
        /// </summary>
        public Script Script { get; set; }
        /// <summary>
        /// Flag for whether the script associated with the job has been deleted.
        /// </summary>
        [DataMember(Order = 7)] public bool IsScriptDeleted { get; set; }
        /// <summary>
        /// Path to the script associated with the job.
        /// </summary>
        [DataMember(Order = 8)] public string ScriptFullPath { get; set; }
        /// <summary>
        /// Commit Id of the Script associated with the job
        /// </summary>
        [DataMember(Order = 9)] public string ScriptCommitId { get; set; }
        /// <summary>
        /// The associated Application Token
        /// </summary>
        [DataMember(Order = 10)] public AppToken AppToken { get; set; }
        /// <summary>
        /// The associated identity
        /// </summary>
        [DataMember(Order = 11)] public Identity Identity { get; set; }
        /// <summary>
        /// The parent Job
        /// </summary>
        [DataMember(Order = 12)] public Job ParentJob { get; set; }
        /// <summary>
        /// LineNumber that job executed from.
        /// </summary>
        [DataMember(Order = 13)] public int ParentLineNumber { get; set; }
        /// <summary>
        /// Debug flag
        /// </summary>
        [DataMember(Order = 14)] public bool Debug { get; set; }
        /// <summary>
        /// Computer name the job is running on.
        /// </summary>
        [DataMember(Order = 15)] public string ComputerName { get; set; }
        /// <summary>
        /// Port to run debuggin on.
        /// </summary>
        [DataMember(Order = 16)] public int Port { get; set; }
        /// <summary>
        /// The Process Id of the job.
        /// </summary>
        [DataMember(Order = 17)] public int ProcessId { get; set; }
        /// <summary>
        /// The memory size of the runspace.
        /// </summary>
        [DataMember(Order = 18)]
        public long MemoryBytes { get; set; }
        /// <summary>
        /// The ID of the runspace
        /// </summary>
        [DataMember(Order = 19)]
        public int RunspaceId { get; set; }
        /// <summary>
        /// The activity name
        /// </summary>
        [DataMember(Order = 20)]
        public string Activity { get; set; }
        /// <summary>
        /// The current operation
        /// </summary>
        [DataMember(Order = 21)]
        public string CurrentOperation { get; set; }
        /// <summary>
        /// Percentage completed
        /// </summary>
        [DataMember(Order = 22)]
        public int PercentComplete { get; set; }
        /// <summary>
        /// Seconds until the job will complete
        /// </summary>
        [DataMember(Order = 23)]
        public int SecondsRemaining { get; set; }
        /// <summary>
        /// Status description
        /// </summary>
        [DataMember(Order = 24)]
        public string StatusDescription { get; set; }
        /// <summary>
        /// PowerShell Universal environment the job is running in.
        /// </summary>
        [DataMember(Order = 25)]
        public string Environment { get; set; }
        /// <summary>
        /// The agent the job is running on.
        /// </summary>
        [DataMember(Order = 26)]
        public Computer Agent { get; set; }
        /// <summary>
        /// The computer the job is running on.
        /// </summary>
        [DataMember(Order = 27)]
        public Computer Computer { get; set; }
        /// <summary>
        /// The ErrorActionPreference of the job
        /// </summary>
        [DataMember(Order = 28)]
        public System.Management.Automation.ActionPreference ErrorAction { get; set; }
        /// <summary>
        /// Child jobs associated with the job.
        /// </summary>
        [DataMember(Order = 29)]
        public System.Collections.Generic.IEnumerable<Job> Children { get; set; }
        /// <summary>
        /// Output associated with the job.
        /// </summary>
        [DataMember(Order = 30)]
        public IEnumerable<JobOutput> JobOutput { get; set; }
        /// <summary>
        /// A collection of job parameters.
        /// </summary>
        [DataMember(Order = 31)]
        public IEnumerable<JobParameter> Parameters { get; set; }
        /// <summary>
        /// Additional data or notes associated with a job.
        /// </summary>
        [DataMember(Order = 32)]
        public string Notes { get; set; }
        /// <summary>
        /// A secure connection the job used.
        /// </summary>
        [DataMember(Order = 33)]
        public string Credential { get; set; }
        /// <summary>
        /// Id of the schedule that started the job.
        /// </summary>
        [DataMember(Order = 34)]
        public long ScheduleId { get; set; }
        /// <summary>
        /// Flag for whether a job was triggered by an external system.
        /// </summary>
        [DataMember(Order = 35)]
        public bool Triggered { get; set; }
        /// <summary>
        /// Name of the trigger that invoked the job.
        /// </summary>
        [DataMember(Order = 36)]
        public string Trigger { get; set; }
        /// <summary>
        /// Access token
        /// </summary>
        [DataMember(Order = 37)]
        public string AccessToken { get; set; }
        /// <summary>
        /// Identity token.
        /// </summary>
        [DataMember(Order = 38)]
        public string IdToken { get; set; }
        /// <summary>
        /// Retry count
        /// </summary>
        [DataMember(Order = 39)]
        public int RetryCount { get; set; }

        /// <summary>
        /// Tags associated with the job
        /// </summary>
        [DataMember(Order = 40)]
        public string Tags { get; set; }
        /// <summary>
        /// The schedule
        /// </summary>
        [DataMember(Order = 41)]
        public string Schedule { get; set; }
        /// <summary>
        /// Flag for archiving a job.
        /// </summary>
        [DataMember(Order = 42)]
        public bool Archived { get; set; }
        /// <summary>
        /// Flag for whether this is a batch job
        /// </summary>
        [DataMember(Order = 43)]
        public bool Batch { get; set; }
        /// <summary>
        /// An Id associated with a batch of jobs
        /// </summary>
        [DataMember(Order = 44)]
        public Guid? RunId { get; set; }
        /// <summary>
        /// Roles associated with the job.
        /// </summary>
        [DataMember(Order = 45)]
        public string Roles { get; set; }
        /// <summary>
        /// REfresh token
        /// </summary>
        [DataMember(Order = 46)]
        public string RefreshToken { get; set; }

        /// <summary>
        /// Right-sided navigation property for job feedback.
        /// </summary>
        public IEnumerable<JobFeedback> JobFeedbacks { get; set; }

        /// <summary>
        /// Right-sided navigation property for notifications
        /// </summary>
        public IEnumerable<Notification> Notifications { get; set; }

        /// <summary>
        /// Right-sided navigation property for JobOutput
        /// </summary>
        public IEnumerable<JobPipelineOutput> JobPipelineOutputs { get; set; }

        /// <summary>
        /// Shallow copy for creating a new job row from this one. Id is not copied and stays 0, so
        /// the clone is treated as a new record. Reference members (Agent, Computer, AppToken,
        /// Identity and the Parameters sequence) are shared with the source, not duplicated, so
        /// changing them through the clone changes the source too. Several members are left at
        /// their defaults on the clone: Script, ParentJob, ParentLineNumber, Port, ProcessId,
        /// MemoryBytes, RunspaceId, Children, JobOutput, Batch, Roles, RefreshToken and the
        /// feedback, notification and pipeline navigation collections. Anything that reads those
        /// from a clone sees null, 0 or false. The runtime progress values that are copied
        /// (PercentComplete, SecondsRemaining, CurrentOperation, Activity) carry the source's last
        /// state, and Status, StartTime and EndTime are also copied unchanged. A caller that wants
        /// a fresh run has to reset these itself. If a new member is added to Job, it is not copied
        /// unless it is listed here.
        /// </summary>
        public Job Clone()
        {
            // The object initializer assigns through the public setters, so nothing beyond the
            // property assignments runs.
            return new Job
            {
                CreatedTime = this.CreatedTime,
                StartTime = this.StartTime,
                EndTime = this.EndTime,
                Status = this.Status,
                Output = this.Output,
                IsScriptDeleted = this.IsScriptDeleted,
                ScriptFullPath = this.ScriptFullPath,
                AccessToken = this.AccessToken,
                Activity = this.Activity,
                Agent = this.Agent,
                AppToken = this.AppToken,
                Archived = this.Archived,
                Computer = this.Computer,
                ComputerName = this.ComputerName,
                Credential = this.Credential,
                CurrentOperation = this.CurrentOperation,
                Debug = this.Debug,
                Environment = this.Environment,
                ErrorAction = this.ErrorAction,
                Identity = this.Identity,
                IdToken = this.IdToken,
                Notes = this.Notes,
                PercentComplete = this.PercentComplete,
                RetryCount = this.RetryCount,
                Schedule = this.Schedule,
                ScheduleId = this.ScheduleId,
                SecondsRemaining = this.SecondsRemaining,
                ScriptCommitId = this.ScriptCommitId,
                StatusDescription = this.StatusDescription,
                Trigger = this.Trigger,
                Triggered = this.Triggered,
                Parameters = this.Parameters,
                Tags = this.Tags,
                RunId = this.RunId
            };
        }
    }
}
