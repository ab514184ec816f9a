/*
 * Data-contract bundle used as DashboardStartup.Environment: the ExecutionEnvironment, its
 * Variable list, a startup script, and Version, Module and Command strings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Management.Automation;

namespace PowerShellUniversal
{
    [DataContract]
    public class EnvironmentConfig
    {
        [DataMember(Order = 1)]
        public ExecutionEnvironment Environment { get; set; }

        /// <summary>
        /// Starts as an empty list, so entries can be added without a null check.
        /// </summary>
        [DataMember(Order = 2)]
        public ICollection<Variable> Variables { get; set; } = new List<Variable>();

        [DataMember(Order = 3)]
        public string StartupScript { get; set; }

        [DataMember(Order = 4)]
        public string Version { get; set; }

        [DataMember(Order = 5)]
        public string Module { get; set; }

        [DataMember(Order = 6)]
        public string Command { get; set; }
    }
}
