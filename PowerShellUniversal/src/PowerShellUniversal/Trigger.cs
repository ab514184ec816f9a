/*
 * Describes how an EventType is handled: which script runs, with what parameters, environment,
 * computer and delay, plus an optional dashboard, condition, trigger script and protect rule. Two
 * triggers are the same when their names match ignoring case, and Equals and GetHashCode both
 * follow that rule.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    [SerializerHint("New-PSUTrigger")]
    public class Trigger : IConfigurationModel
    {
        [DataMember(Order = 1)]
        public long Id { get; set; }

        [SerializerHint("Name")]
        [DataMember(Order = 2)]
        public string Name { get; set; }

        [SerializerHint("Script")]
        [DataMember(Order = 3)]
        public string Script { get; set; }

        [SerializerHint("EventType")]
        [DataMember(Order = 4)]
        public EventType EventType { get; set; }

        [SerializerHint("Environment")]
        [DataMember(Order = 5)]
        public string Environment { get; set; }

        [SerializerHint("Parameters")]
        [DataMember(Order = 6)]
        public List<ScheduleParameter> Parameters { get; set; }

        [SerializerHint("TriggerScript")]
        [DataMember(Order = 7)]
        public string TriggerScript { get; set; }

        [SerializerHint("Dashboard")]
        [DataMember(Order = 8)]
        public string Dashboard { get; set; }

        [SerializerHint("Delay", 0)]
        [DataMember(Order = 9)]
        public int Delay { get; set; }

        /// <summary>
        /// The property is ProtectRule but its hint name is ProtectEvent; the two names differ.
        /// </summary>
        [SerializerHint("ProtectEvent")]
        [DataMember(Order = 10)]
        public string ProtectRule { get; set; }

        [SerializerHint("Computer")]
        [DataMember(Order = 11)]
        public string Computer { get; set; }

        [DataMember(Order = 12)]
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Stored as a string but hinted with the ScriptBlock type.
        /// </summary>
        [SerializerHint("Condition", typeof(ScriptBlock))]
        [DataMember(Order = 13)]
        public string Condition { get; set; }

        /// <summary>
        /// Returns false for null or for an object that is not a Trigger. Otherwise it compares
        /// names ordinally ignoring case, so "Nightly" equals "NIGHTLY". A null Name on the other
        /// trigger throws NullReferenceException.
        /// </summary>
        public override bool Equals(object obj)
        {
            var trigger = obj as Trigger;

            if (trigger == null)
            {
                return false;
            }

            return trigger.Name.Equals(Name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Ignores case, as Equals does; a null Name hashes as empty.
        /// </summary>
        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Name ?? string.Empty);
        }
    }
}
