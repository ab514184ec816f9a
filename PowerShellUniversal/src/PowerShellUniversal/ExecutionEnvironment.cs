using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Runtime.Serialization;
using UniversalAutomation;

namespace PowerShellUniversal
{
    /// <summary>
    /// Configuration model for a PowerShell environment. Equality compares names ignoring case, and
    /// the hash uses Name, so Name must not be null.
    /// </summary>
    [DataContract]
    [SerializerHint("New-PSUEnvironment")]
    public class ExecutionEnvironment : IConfigurationModel
    {
        /// <summary>
        /// The parameterless constructor below is needed by the serializer.
        /// </summary>
        public ExecutionEnvironment(string name)
        {
            Name = name;
        }

        public ExecutionEnvironment()
        {
        }

        /// <summary>
        ///     The Id of the environment
        /// </summary>
        [DataMember]
        public long Id { get; set; }

        /// <summary>
        ///     The name of the environment
        /// </summary>
        [DataMember(Order = 1)]
        [SerializerHint("Name")]
        public string Name { get; set; }

        /// <summary>
        ///     The version of PowerShell to use for this environment
        /// </summary>
        [DataMember(Order = 2)]
        [SerializerHint("Version")]
        public string Version { get; set; }

        /// <summary>
        ///     The path to the PowerShell binaries
        /// </summary>
        [DataMember(Order = 3)]
        [SerializerHint("Path")]
        public string Path { get; set; }

        /// <summary>
        ///     Arguments to pass to the PowerShell process
        /// </summary>
        [DataMember(Order = 4)]
        [SerializerHint("Arguments")]
        public string Arguments { get; set; }

        /// <summary>
        ///     Modules to load in the PowerShell process
        /// </summary>
        [DataMember(Order = 5)]
        [SerializerHint("Modules")]
        public List<string> Modules { get; set; } = new List<string>();

        /// <summary>
        ///     Variables to inject into each runspace in the PowerShell process
        /// </summary>
        [DataMember(Order = 6)]
        [SerializerHint("Variables")]
        public string[] Variables { get; set; }

        /// <summary>
        ///     Only a single runspace will be created and re-used
        /// </summary>
        [DataMember(Order = 7)]
        [SerializerHint("PersistentRunspace", typeof(SwitchParameter))]
        public bool PersistentRunspace { get; set; }

        /// <summary>
        ///     Custom PSModulePath When PersistentRunspace is $true
        /// </summary>
        [DataMember(Order = 8)]
        [SerializerHint("PSModulePath")]
        public List<string> PSModulePath { get; set; } = new List<string>();

        /// <summary>
        ///     Additional PowerShell to run on each runspace creation
        /// </summary>
        [DataMember(Order = 9)]
        [SerializerHint("StartupScript")]
        public string[] StartupScript { get; set; }

        /// <summary>
        ///     Scripts and endpoints will run on short-lived runspaces instead of the process runspace
        /// </summary>
        [DataMember(Order = 10)]
        [SerializerHint("RunspaceRecycling", typeof(SwitchParameter))]
        public bool RunspaceRecycling { get; set; }

        /// <summary>
        ///     Defines the maximum number of runspaces allowed
        /// </summary>
        [DataMember(Order = 11)]
        [SerializerHint("MaxRunspaces", 25)]
        public int MaxRunspaces { get; set; } = 25;

        /// <summary>
        ///     Enables the debugger on every runspace
        /// </summary>
        [DataMember(Order = 12)]
        [SerializerHint("EnableDebugger", typeof(SwitchParameter))]
        public bool EnableDebugger { get; set; }

        /// <summary>
        ///     PowerShell worker process will recycle when this threshold is reached
        /// </summary>
        [DataMember(Order = 13)]
        [SerializerHint("MaxVirtualMemory", 0L)]
        public long MaxVirtualMemory { get; set; }

        [DataMember(Order = 14)]
        [SerializerHint("RecycleSchedule")]
        public string RecycleSchedule { get; set; }

        [DataMember(Order = 15)]
        [SerializerHint("Credential")]
        public string Credential { get; set; }

        /// <summary>
        /// Not written by the serializer because it has no hint. The same holds for Reload and
        /// SupportedFeatures.
        /// </summary>
        [DataMember(Order = 16)]
        public bool ReadOnly { get; set; }

        /// <summary>
        /// The description of the environment
        /// </summary>
        [DataMember(Order = 17)]
        [SerializerHint("Description")]
        public string Description { get; set; }

        [DataMember(Order = 18)]
        public bool Reload { get; set; }

        [DataMember(Order = 19)]
        [SerializerHint("DisableImplicitWinCompat", typeof(SwitchParameter))]
        public bool DisableImplicitWinCompat { get; set; }

        [DataMember(Order = 20)]
        [SerializerHint("Language")]
        public string Language { get; set; }

        [DataMember(Order = 21)]
        [SerializerHint("Minimal", typeof(SwitchParameter))]
        public bool Minimal { get; set; }

        [DataMember(Order = 22)]
        [SerializerHint("ProcessStartupScript")]
        public string ProcessStartupScript { get; set; }

        /// <summary>
        /// Not a data member, so it is never carried in the serialized contract.
        /// </summary>
        public ProcessType[] SupportedFeatures { get; set; }

        /// <summary>
        /// Static fields that can be reassigned, not constants.
        /// </summary>
        public static string Integrated = nameof(Integrated);

        public static string Agent = nameof(Agent);

        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object obj)
        {
            var equals = obj as ExecutionEnvironment;
            return equals != null && equals.Name.Equals(Name, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            // Ignores case, as Equals does.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Name);
        }

        /// <summary>
        /// Returns a partial copy. Id, Credential, ReadOnly, Description, Reload,
        /// DisableImplicitWinCompat, Language, Minimal and SupportedFeatures are not copied.
        /// Variables and StartupScript share their arrays with the source object.
        /// </summary>
        public ExecutionEnvironment Clone()
        {
            var newEnvironment = new ExecutionEnvironment
            {
                Name = Name,
                Version = Version,
                Path = Path,
                Arguments = Arguments,
                Variables = Variables,
                PersistentRunspace = PersistentRunspace,
                StartupScript = StartupScript,
                RunspaceRecycling = RunspaceRecycling,
                MaxRunspaces = MaxRunspaces,
                EnableDebugger = EnableDebugger,
                MaxVirtualMemory = MaxVirtualMemory,
                RecycleSchedule = RecycleSchedule,
                ProcessStartupScript = ProcessStartupScript
            };

            // Modules and PSModulePath are copied into fresh lists, so changes to them in the
            // clone do not touch the source. A null list on the source leaves the clone with an
            // empty list.
            if (Modules != null) newEnvironment.Modules.AddRange(Modules);
            if (PSModulePath != null) newEnvironment.PSModulePath.AddRange(PSModulePath);

            return newEnvironment;
        }
    }
}
