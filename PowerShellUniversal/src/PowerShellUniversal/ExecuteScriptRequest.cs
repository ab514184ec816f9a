using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// Request parameters for the ExecuteScript API method
    /// </summary>
    [DataContract]
    public class ExecuteScriptRequest
    {
        /// <summary>
        /// Id of the parent job.
        /// </summary>
        [DataMember(Order = 2)]
        public long ParentId { get; set; }
        /// <summary>
        /// App token value
        /// </summary>
        [DataMember(Order = 3)]
        public string AppToken { get; set; }
        /// <summary>
        /// The URL to the API
        /// </summary>
        [DataMember(Order = 4)]
        public string ApiUrl { get; set; }
        /// <summary>
        /// Parameters to pass into the script
        /// </summary>
        [DataMember(Order = 1)]
        public List<JobParameterRequest> Parameters { get; set; } = new List<JobParameterRequest>();
        /// <summary>
        /// Use Debug mode
        /// </summary>
        [DataMember(Order = 5)]
        public bool Debug { get; set; }
        /// <summary>
        /// Port Use Debug with <see cref="ExecuteScriptRequest.Debug"/>
        /// </summary>
        [DataMember(Order = 6)]
        public int Port { get; set; }
        /// <summary>
        /// The ErrorActionPreference
        /// </summary>
        [DataMember(Order = 7)]
        public int ErrorAction { get; set; }
        /// <summary>
        /// Name of the computer running the script.
        /// </summary>
        [DataMember(Order = 8)]
        public string ComputerName { get; set; }
        /// <summary>
        /// Debug flag for Verbose output
        /// </summary>
        [DataMember(Order = 9)]
        public bool Verbose { get; set; }
        /// <summary>
        /// Variables passed to the script
        /// </summary>
        [DataMember(Order = 11)]
        public List<Variable> Variables { get; set; } = new List<Variable>();
        /// <summary>
        /// Variables passed to the environment
        /// </summary>
        [DataMember(Order = 10)]
        public EnvironmentConfig Environment { get; set; }
        /// <summary>
        /// Discard pipeline objects
        /// </summary>
        [DataMember(Order = 12)]
        public bool DiscardPipeline { get; set; }
        /// <summary>
        /// Debug flag for Information output
        /// </summary>
        [DataMember(Order = 13)]
        public int InfoAction { get; set; }
        /// <summary>
        /// Working directory to change to.
        /// </summary>
        [DataMember(Order = 14)]
        public string WorkingDirectory { get; set; }
        /// <summary>
        /// Module that holds the command to execute.
        /// </summary>
        [DataMember(Order = 15)]
        public string Module { get; set; }
        /// <summary>
        /// Command to execute.
        /// </summary>
        [DataMember(Order = 16)]
        public string Command { get; set; }
        /// <summary>
        /// Roles of the user executing the script.
        /// </summary>
        [DataMember(Order = 17)]
        public string[] Roles { get; set; }
    }
}
