/*
 * Holds the data models for scripts the server runs. Script carries each setting as a DataMember
 * with a fixed Order, and most settings have a SerializerHint naming the matching New-PSUScript
 * parameter. Script is identified by FullPath alone: Equals, GetHashCode and ToString all read it.
 * ScriptParameters, Tag, Examples and Links hang off a Script, while ScriptBlockHelp,
 * ScriptBlockExample and ScriptBlockParameterHelp hold help text parsed from a script block.
 * ScriptHistory and ScriptTag have no data contract attributes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.IO;

namespace PowerShellUniversal
{
    /// <summary>
    /// A script the server can run. Its identity is FullPath.
    /// </summary>
    [DataContract]
    [SerializerHint("New-PSUScript")]
    public class Script : IConfigurationModel
    {
        public Script()
        {

        }

        /// <summary>
        /// Sets only FullPath, which is all Equals and GetHashCode read. A script built this way
        /// can therefore be used as a lookup key against stored scripts with the same path, in any
        /// letter case.
        /// </summary>
        public Script(string fullPath)
        {
            FullPath = fullPath;
        }

        [DataMember(Order = 1)]
        public long Id { get; set; }

        [DataMember(Order = 2)]
        [SerializerHint("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Kept alongside Name, presumably so a rename can find the old entry.
        /// </summary>
        [DataMember(Order = 3)]
        public string OldName { get; set; }

        [DataMember(Order = 4)]
        [SerializerHint("Description")]
        public string Description { get; set; }

        [DataMember(Order = 5)]
        public DateTime CreatedTime { get; set; }

        /// <summary>
        /// The hint default is written as 0d so that it has the same double type as the property.
        /// </summary>
        [DataMember(Order = 6)]
        [SerializerHint("ManualTime", 0d)]
        public double ManualTime { get; set; }

        [DataMember(Order = 7)]
        [SerializerHint("TimeOut", 0d)]
        public double TimeOut { get; set; }

        [DataMember(Order = 8)]
        public string CommitId { get; set; }

        [DataMember(Order = 9)]
        public string Content { get; set; }

        [DataMember(Order = 10)]
        public List<ScriptParameter> ScriptParameters { get; set; }

        [DataMember(Order = 11)]
        public Identity Identity { get; set; }

        [DataMember(Order = 12)]
        public ScriptStatus Status { get; set; }

        [DataMember(Order = 13)]
        [SerializerHint("Tag")]
        public List<Tag> Tag { get; set; }

        /// <summary>
        /// The hint name is "Path", not the property name. This value is the identity key, so
        /// changing it changes which stored script the object equals.
        /// </summary>
        [DataMember(Order = 14)]
        [SerializerHint("Path")]
        public string FullPath { get; set; }

        [DataMember(Order = 15)]
        public string RequiredPowerShellVersion { get; set; }

        [DataMember(Order = 16)]
        [SerializerHint("Environment")]
        public string Environment { get; set; }

        /// <summary>
        /// The hint records Continue as the default. The property has no initializer, so a new
        /// Script starts at the enum's zero value.
        /// </summary>
        [DataMember(Order = 17)]
        [SerializerHint("ErrorAction", System.Management.Automation.ActionPreference.Continue)]
        public System.Management.Automation.ActionPreference ErrorAction { get; set; }

        [DataMember(Order = 18)]
        [SerializerHint("InformationAction", System.Management.Automation.ActionPreference.Continue)]
        public System.Management.Automation.ActionPreference InformationAction { get; set; }

        [DataMember(Order = 19)]
        [SerializerHint("Verbose", typeof(System.Management.Automation.SwitchParameter))]
        public bool Verbose { get; set; }

        [DataMember(Order = 20)]
        [SerializerHint("Debug", typeof(System.Management.Automation.SwitchParameter))]
        public bool Debug { get; set; }

        [DataMember(Order = 21)]
        public string CommitNotes { get; set; }

        [DataMember(Order = 22)]
        [SerializerHint("DisableManualInvocation", typeof(System.Management.Automation.SwitchParameter))]
        public bool DisableManualInvocation { get; set; }

        /// <summary>
        /// MaxHistory and ConcurrentJobs both default to 100 when not configured.
        /// </summary>
        [DataMember(Order = 23)]
        [SerializerHint("MaxHistory", 100)]
        public int MaxHistory { get; set; } = 100;

        [DataMember(Order = 24)]
        [SerializerHint("ConcurrentJobs", 100)]
        public int ConcurrentJobs { get; set; } = 100;

        [DataMember(Order = 25)]
        [SerializerHint("Credential")]
        public string Credential { get; set; }

        [DataMember(Order = 26)]
        public AccessControlType AccessControls { get; set; }

        /// <summary>
        /// The initializer and the hint default agree at 0.
        /// </summary>
        [DataMember(Order = 27)]
        [SerializerHint("RetryLimit", 0)]
        public int RetryLimit { get; set; } = 0;

        [DataMember(Order = 28)]
        [SerializerHint("Anonymous", typeof(System.Management.Automation.SwitchParameter))]
        public bool Anonymous { get; set; }

        [DataMember(Order = 29)]
        [SerializerHint("DiscardPipeline", typeof(System.Management.Automation.SwitchParameter))]
        public bool DiscardPipeline { get; set; }

        [DataMember(Order = 30)]
        public string LongDescription { get; set; }

        [DataMember(Order = 31)]
        public IEnumerable<string> Links { get; set; }

        [DataMember(Order = 32)]
        public IEnumerable<ScriptBlockExample> Examples { get; set; }

        [DataMember(Order = 33)]
        public string DefaultParameterSet { get; set; }

        [DataMember(Order = 34)]
        [SerializerHint("LoadProfile", typeof(System.Management.Automation.SwitchParameter))]
        public bool LoadProfile { get; set; }

        [DataMember(Order = 35)]
        [SerializerHint("WorkingDirectory")]
        public string WorkingDirectory { get; set; }

        [DataMember(Order = 36)]
        public IEnumerable<string> ParameterSets { get; set; }

        [DataMember(Order = 37)]
        public string Folder { get; set; }

        [DataMember(Order = 38)]
        public string OldFolder { get; set; }

        [DataMember(Order = 39)]
        public bool ReadOnly { get; set; }

        /// <summary>
        /// ResolvedPath is serialized but plays no part in equality. Two scripts with the same
        /// FullPath and different ResolvedPath compare equal.
        /// </summary>
        [DataMember(Order = 40)]
        public string ResolvedPath
        {
            get; set;
        }

        /// <summary>
        /// Has no DataMember attribute, so the data contract serializer skips it.
        /// </summary>
        public string PreviousContent { get; set; }

        [DataMember(Order = 41)]
        [SerializerHint("Module")]
        public string Module { get; set; }

        [DataMember(Order = 42)]
        [SerializerHint("Command")]
        public string Command { get; set; }

        [DataMember(Order = 43)]
        [SerializerHint("Role")]
        public string[] Role { get; set; }

        /// <summary>
        /// Matches by path ignoring case. A null FullPath on the other script never matches.
        /// </summary>
        public override bool Equals(object obj)
        {
            // A null obj fails the type pattern and falls through to false.
            if (obj is Script script)
            {
                // When the other FullPath is null, ?. yields null and ?? turns it into false. A
                // null FullPath on this script compares false against any non-null path. Example:
                // "C:\Scripts\a.ps1" equals "c:\scripts\A.PS1".
                return script.FullPath?.Equals(FullPath, System.StringComparison.OrdinalIgnoreCase) ?? false;
            }

            return false;
        }

        /// <summary>
        /// Hashes the path ignoring case, as Equals compares it. A null path hashes as empty.
        /// </summary>
        public override int GetHashCode()
        {
            // Null and empty paths share a hash. That is consistent with Equals, because equal
            // scripts only need equal hashes, not the reverse.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(FullPath ?? string.Empty);
        }

        public override string ToString()
        {
            // Returns null when FullPath is unset.
            return FullPath;
        }
    }

    /// <summary>
    /// Help parsed from a script block: synopsis, parameters, links and examples.
    /// </summary>
    [DataContract]
    public class ScriptBlockHelp
    {
        [DataMember(Order = 1)]
        public string LongDescription { get; set; }
        [DataMember(Order = 2)]
        public string Description { get; set; }

        /// <summary>
        /// Lists start empty so parsers can append without null checks.
        /// </summary>
        [DataMember(Order = 3)]
        public List<ScriptBlockParameterHelp> Parameters { get; set; } = new List<ScriptBlockParameterHelp>();

        [DataMember(Order = 4)]
        public List<string> Links { get; set; } = new List<string>();

        [DataMember(Order = 5)]
        public List<ScriptBlockExample> Examples { get; set; } = new List<ScriptBlockExample>();
    }

    /// <summary>
    /// One help example, listed by ScriptBlockHelp.Examples and Script.Examples.
    /// </summary>
    [DataContract]
    public class ScriptBlockExample
    {
        [DataMember(Order = 1)]
        public string Title { get; set; }

        [DataMember(Order = 2)]
        public string Code { get; set; }

        [DataMember(Order = 3)]
        public string Description { get; set; }
    }

    /// <summary>
    /// Type is kept as a string name, not a System.Type.
    /// </summary>
    [DataContract]
    public class ScriptBlockParameterHelp
    {
        [DataMember(Order = 1)]
        public string Name { get; set; }

        [DataMember(Order = 2)]
        public string Description { get; set; }

        [DataMember(Order = 3)]
        public string Type { get; set; }
    }

    /// <summary>
    /// Holds one commit's Content with its Author, Message and Timestamp, keyed by a CommitId
    /// string of the same kind Script stores. It has no DataContract attribute, unlike the other
    /// models here.
    /// </summary>
    public class ScriptHistory
    {
        public string CommitId { get; set; }
        public string Content { get; set; }
        public string Author { get; set; }
        public string Message { get; set; }
        public DateTime Timestamp { get; set; }
    }


    /// <summary>
    /// One parameter of a script, with the metadata used to build its input form.
    /// </summary>
    [DataContract]
    public class ScriptParameter : IModel
    {
        [DataMember(Order = 1)]
        public long Id { get; set; }

        [DataMember(Order = 2)]
        public string Name { get; set; }

        [DataMember(Order = 3)]
        public string DisplayName { get; set; }

        [DataMember(Order = 4)]
        public string Type { get; set; }

        /// <summary>
        /// Has no DataMember, so the back-reference is left out of the data contract. Serializing a
        /// Script with its ScriptParameters does not loop back into the Script.
        /// </summary>
        public Script Script { get; set; }
        
        [DataMember(Order = 5)]
        public string DefaultValue { get; set; }

        [DataMember(Order = 6)]
        public bool Required { get; set; }

        [DataMember(Order = 7)]
        public ParameterType DisplayType { get; set; }

        [DataMember(Order = 8)]
        public string[] ValidValues { get; set; }

        [DataMember(Order = 9)]
        public string HelpText { get; set; }

        [DataMember(Order = 10)]
        public string ParameterSet { get; set; }

        /// <summary>
        /// Kept separately from DefaultValue, so the raw default and its resolved form can both be
        /// stored.
        /// </summary>
        [DataMember(Order = 11)]
        public string ResolvedDefaultValue { get; set; }

        /// <summary>
        /// Stored as a string, like every other member here, not as a generator instance.
        /// </summary>
        [DataMember(Order = 12)]
        public string IValidateSetValuesGenerator { get; set; }

        [DataMember(Order = 13)]
        public string Using { get; set; }

        /// <summary>
        /// Shallow copy: Script, ValidValues and strings are shared with the original.
        /// </summary>
        public ScriptParameter Clone()
        {
            // The as cast cannot yield null here, because MemberwiseClone returns an object of
            // this instance's own runtime type.
            return MemberwiseClone() as ScriptParameter;
        }
    }

    /// <summary>
    /// Link entity tying a tag to a script.
    /// </summary>
    public class ScriptTag : IModel
    {
        /// <summary>
        /// Has no DataContract attributes, unlike Script and ScriptParameter.
        /// </summary>
        public long Id { get; set; }

        public Tag Tag { get; set; }

        public Script Script { get; set; }
    }
}
