/*
 * Describes a configured terminal: its environment and credential, its roles, whether it keeps
 * history and its idle timeout. Equals is not overridden, so two Terminal objects are equal only
 * when they are the same reference.
 */
using System;
using System.Management.Automation;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    [SerializerHint("New-PSUTerminal")]
    public class Terminal : IConfigurationModel
    {
        [SerializerHint("Name")]
        [DataMember(Order = 1)]
        public string Name { get; set; }

        [SerializerHint("Description")]
        [DataMember(Order = 2)]
        public string Description { get; set; }

        [SerializerHint("Environment")]
        [DataMember(Order = 3)]
        public string Environment { get; set; }

        [SerializerHint("Credential")]
        [DataMember(Order = 4)]
        public string Credential { get; set; }

        [SerializerHint("Role")]
        [DataMember(Order = 5)]
        public string[] Role { get; set; }

        [SerializerHint("KeepHistory", typeof(SwitchParameter))]
        [DataMember(Order = 6)]
        public bool KeepHistory { get; set; }

        [SerializerHint("IdleTimeout", 5)]
        [DataMember(Order = 7)]
        public int IdleTimeout { get; set; }

        /// <summary>
        /// Id and ReadOnly come last in the Order and have no hint.
        /// </summary>
        [DataMember(Order = 8)]
        public long Id { get; set; }

        [DataMember(Order = 9)]
        public bool ReadOnly { get; set; }
    }
}
