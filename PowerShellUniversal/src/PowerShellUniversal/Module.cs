/*
 * Describes a PowerShell module by name, version and path, with its source, repository, content
 * and the Extension flag, commands and feature names. Equality uses only Name, Version and Path,
 * so two records of the same module at the same location match whatever their Id or other data.
 * ExtensionCommand holds command metadata, and UniversalModule is a Module with its own
 * class-level hint.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    public class Module : IModel
    {
        public Module()
        {

        }

        /// <summary>
        /// Sets only the three members that Equals compares; everything else keeps its default.
        /// </summary>
        public Module(string name, string version, string path)
        {
            Name = name;
            Version = version;
            Path = path;
        }

        [DataMember(Order = 1)]
        public long Id { get; set; }

        [DataMember(Order = 2)]
        [SerializerHint("Name")]
        public string Name { get; set; }

        [DataMember(Order = 3)]
        public string Path { get; set; }

        [DataMember(Order = 4)]
        [SerializerHint("Version")]
        public string Version { get; set; }
        
        [DataMember(Order = 5)]
        public string Environment { get; set; }
        
        [DataMember(Order = 6)]
        public bool ReadOnly { get; set; }

        [DataMember(Order = 7)]
        public string Content { get; set; }

        [DataMember(Order = 8)]
        public ModuleSource Source { get; set; }

        [DataMember(Order = 9)]
        [SerializerHint("Repository")]
        public string Repository { get; set; }

        [DataMember(Order = 10)]
        public bool Prerelease { get; set; }

        [DataMember(Order = 11)]
        public bool Extension { get; set; }

        /// <summary>
        /// The initializer, like the one on ExtensionFeatures, gives an empty list under either
        /// constructor; DataContractSerializer runs neither constructors nor initializers, so after
        /// its deserialization these lists are null when the data omits them.
        /// </summary>
        [DataMember(Order = 12)]
        public List<ExtensionCommand> Commands { get; set; } = new List<ExtensionCommand>();

        [DataMember(Order = 13)]
        public string Description { get; set; }

        [DataMember(Order = 14)]
        public string Url { get; set; }

        [DataMember(Order = 15)]
        public List<string> ExtensionFeatures { get; set; } = new List<string>();

        [DataMember(Order = 16)]
        public long? Downloads { get; set; }

        /// <summary>
        /// Version is compared with string.Equals, ordinal and case-sensitive, so a module at "1.0"
        /// and one at "1.0.0" count as different.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Module m &&
                m.Name.EqualsIgnoreCase(Name) &&
                string.Equals(m.Version, Version) &&
                m.Path.EqualsIgnoreCase(Path);
        }

        /// <summary>
        /// Hashes the same three members, Name and Path ignoring case, combined with XOR. Unset
        /// members count as empty.
        /// </summary>
        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Name ?? string.Empty)
                ^ (Version?.GetHashCode() ?? 0)
                ^ StringComparer.OrdinalIgnoreCase.GetHashCode(Path ?? string.Empty);
        }
    }

    [DataContract]
    public class ExtensionCommand
    {
        [DataMember(Order = 1)]
        public string Name { get; set; }

        [DataMember(Order = 2)]
        public string Module { get; set; }

        [DataMember(Order = 3)]
        public string DisplayName { get; set; }

        [DataMember(Order = 4)]
        public string Description { get; set; }

        [DataMember(Order = 5)]
        public string Category { get; set; }
    }

    /// <summary>
    /// Inherits Equals, whose test is obj is Module, so a UniversalModule and a plain Module with
    /// the same Name, Version and Path are equal.
    /// </summary>
    [SerializerHint("Import-PSUModule")]
    public class UniversalModule : Module
    {

    }
}
