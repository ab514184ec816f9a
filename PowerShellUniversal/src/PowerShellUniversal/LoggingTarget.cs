/*
 * Configures one logging target: its type and level, string properties, Feature, Resource and
 * Scope values, and an optional script block, module or command. Equality and hashing use every
 * setting except Id, so targets are compared by configuration rather than by Id.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    [SerializerHint("New-PSULoggingTarget")]
    public class LoggingTarget : IModel
    {
        [DataMember(Order = 1)]
        public long Id { get; set; }

        [DataMember(Order = 2)]
        [SerializerHint("Type")]
        public string Type { get; set; }

        [DataMember(Order = 3)]
        [SerializerHint("Level", "Information")]
        public string Level { get; set; }

        /// <summary>
        /// Properties may be null; GetHashCode then counts 0, and Equals hands the null case to
        /// DictionaryEquals.
        /// </summary>
        [DataMember(Order = 4)]
        [SerializerHint("Properties")]
        public Dictionary<string, string> Properties { get; set; }

        [DataMember(Order = 5)]
        [SerializerHint("Feature")]
        public string Feature { get; set; }

        [DataMember(Order = 6)]
        [SerializerHint("Resource")]
        public string Resource { get; set; }

        [DataMember(Order = 7)]
        [SerializerHint("Scope", "User")]
        public string Scope { get; set; }

        /// <summary>
        /// The script is held as text; the ScriptBlock type appears only as the hint's second
        /// argument.
        /// </summary>
        [DataMember(Order = 8)]
        [SerializerHint("ScriptBlock", typeof(ScriptBlock))]
        public string ScriptBlock { get; set; }

        [DataMember(Order = 9)]
        [SerializerHint("Module")]
        public string Module { get; set; }

        [DataMember(Order = 10)]
        [SerializerHint("Command")]
        public string Command { get; set; }

        /// <summary>
        /// Id is left out, so a new target and a stored one with the same settings compare equal.
        /// Strings use ==, which is ordinal and case-sensitive: a Level of "Information" and one of
        /// "information" differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is LoggingTarget target &&
                target.Type == Type &&
                target.Level == Level &&
                target.Feature == Feature &&
                target.Resource == Resource &&
                target.Scope == Scope &&
                target.ScriptBlock == ScriptBlock &&
                target.Module == Module &&
                target.Command == Command &&
                DictionaryExtensions.DictionaryEquals(target.Properties, Properties);
        }

        /// <summary>
        /// XOR makes the hash independent of member order. Equal members cancel: if Feature and
        /// Resource hold the same string, their two hashes contribute 0. Unset members count as 0,
        /// and Properties only by its size, since Equals compares its contents.
        /// </summary>
        public override int GetHashCode()
        {
            // Id plays no part here either, matching Equals.
            return (Type?.GetHashCode() ?? 0)
                ^ (Level?.GetHashCode() ?? 0)
                ^ (Feature?.GetHashCode() ?? 0)
                ^ (Resource?.GetHashCode() ?? 0)
                ^ (Scope?.GetHashCode() ?? 0)
                ^ (ScriptBlock?.GetHashCode() ?? 0)
                ^ (Module?.GetHashCode() ?? 0)
                ^ (Command?.GetHashCode() ?? 0)
                ^ (Properties?.Count ?? 0);
        }
    }
}
