using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// Context passed to a job.
    /// </summary>
    [DataContract]
    public class JobContext
    {
        /// <summary>
        /// Job Parameters
        /// </summary>
        [DataMember(Order = 1)]
        public List<JobParameter> JobParameters { get; set; } = new List<JobParameter>();
        /// <summary>
        /// Parent Job Id
        /// </summary>
        [DataMember(Order = 2)]
        public long ParentJobId { get; set; }
        /// <summary>
        /// Line number
        /// </summary>
        [DataMember(Order = 3)] public int LineNumber { get; set; }
        /// <summary>
        /// Debug Flag
        /// </summary>
        [DataMember(Order = 4)] public bool Debug { get; set; }
        /// <summary>
        /// The computer the job will run on.
        /// </summary>
        [DataMember(Order = 5)] public string Computer { get; set; }
        /// <summary>
        /// The ErrorActionPreference
        /// </summary>
        [DataMember(Order = 6)] public ActionPreference? ErrorAction { get; set; }
        /// <summary>
        /// Environment to run the PowerShell script in.
        /// </summary>
        [DataMember(Order = 7)]
        public string Environment { get; set; }
        /// <summary>
        /// Notes associated with a Job
        /// </summary>
        [DataMember(Order = 8)]
        public string Notes { get; set; }
        /// <summary>
        /// A secure connection the job uses.
        /// </summary>
        [DataMember(Order = 9)]
        public string Credential { get; set; }
        /// <summary>
        /// Flag if the job was started by an external system.
        /// </summary>
        [DataMember(Order = 10)]
        public bool Triggered { get; set; }

        /// <summary>
        /// The roles of the user executing the job
        /// </summary>
        [DataMember(Order = 11)]
        public string[] Roles { get; set; }
        /// <summary>
        /// The user name of the user executing the job.
        /// </summary>
        [DataMember(Order = 12)]
        public string UserName { get; set; }
        /// <summary>
        /// Access Token of the user.
        /// </summary>
        [DataMember(Order = 13)]
        public string AccessToken { get; set; }
        /// <summary>
        /// Id Token of the user.
        /// </summary>
        [DataMember(Order = 14)]
        public string IdToken { get; set; }
        /// <summary>
        /// ScriptId of the executed script.
        /// </summary>
        [DataMember(Order = 15)]
        public long ScriptId { get; set; }
        /// <summary>
        /// The full path to the script now running
        /// </summary>
        [DataMember(Order = 16)]
        public string ScriptFullPath { get; set; }
        /// <summary>
        /// The name of the PowerShell parameter set to use.
        /// </summary>
        [DataMember(Order = 17)]
        public string ParameterSet { get; set; }
        /// <summary>
        /// Additional key/value pairs.
        /// </summary>
        [DataMember(Order = 18)]
        public Dictionary<string, string> AdditionalParameters { get; set; } = new Dictionary<string, string>();
        /// <summary>
        /// The name of the trigger.
        /// </summary>
        [DataMember(Order = 19)]
        public string TriggerName { get; set; }
        /// <summary>
        /// delay for a scheduled job
        /// </summary>
        [DataMember(Order = 20)]
        public int Delay { get; set; }
        /// <summary>
        /// Module that holds the command to invoke.
        /// </summary>
        [DataMember(Order = 21)]
        public string Module { get; set; }
        /// <summary>
        /// A command to execute.
        /// </summary>
        [DataMember(Order = 22)] public string Command { get; set; }
        /// <summary>
        /// Refresh Token of the user.
        /// </summary>
        [DataMember(Order = 23)]
        public string RefreshToken { get; set; }
    }
}
