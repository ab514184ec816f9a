/*
 * Model describing a system event trigger, made of a Type, a Condition, a Name and a Namespace,
 * together with the script run, its environment, credential and parameters. Equals covers all nine
 * stored fields, and GetHashCode folds in the same nine.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [SerializerHint("New-PSUSystemEvent", null)]
    [DataContract]
    public class SystemEvent : IModel
    {
        [DataMember(Order = 1)]
        public long Id { get; set; }

        [SerializerHint("Script", null)]
        [DataMember(Order = 2)]
        public string Script { get; set; }

        [SerializerHint("Environment", null)]
        [DataMember(Order = 3)]
        public string Environment { get; set; }

        [SerializerHint("Credential", null)]
        [DataMember(Order = 4)]
        public string Credential { get; set; }

        /// <summary>
        /// Created per instance, so two freshly built events never share a list, and because List
        /// compares by reference they stay unequal until both hold the same list.
        /// </summary>
        [SerializerHint("Parameters", null)]
        [DataMember(Order = 5)]
        public List<ScheduleParameter> Parameters { get; set; } = new List<ScheduleParameter>();

        /// <summary>
        /// This enum is compared by value in Equals and hashed with its own GetHashCode.
        /// </summary>
        [SerializerHint("Type", null)]
        [DataMember(Order = 6)]
        public SystemEventType Type { get; set; }

        /// <summary>
        /// Condition, Name and Namespace are plain strings that are never parsed here; Equals
        /// matches them ordinally and case-sensitively, and null matches only null.
        /// </summary>
        [DataMember(Order = 7)]
        [SerializerHint("Condition", null)]
        public string Condition { get; set; }

        [DataMember(Order = 8)]
        [SerializerHint("Name", null)]
        public string Name { get; set; }

        [DataMember(Order = 9)]
        [SerializerHint("Namespace", null)]
        public string Namespace { get; set; }

        public override bool Equals(object obj)
        {
            // The @ prefix escapes the C# keyword so that event can serve as the name of the
            // pattern variable.
            return obj is SystemEvent @event &&
                   Id == @event.Id &&
                   Script == @event.Script &&
                   Environment == @event.Environment &&
                   Credential == @event.Credential &&
                   EqualityComparer<List<ScheduleParameter>>.Default.Equals(Parameters, @event.Parameters) &&
                   Type == @event.Type &&
                   Condition == @event.Condition &&
                   Name == @event.Name &&
                   Namespace == @event.Namespace;
        }

        public override int GetHashCode()
        {
            // Folds in fields in the same order that Equals lists them; adding a field to one
            // method without the other breaks the rule that equal events hash alike.
            var hashCode = -1671942750;
            hashCode = hashCode * -1521134295 + Id.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Script);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Environment);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Credential);
            hashCode = hashCode * -1521134295 + EqualityComparer<List<ScheduleParameter>>.Default.GetHashCode(Parameters);
            hashCode = hashCode * -1521134295 + Type.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Condition);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Namespace);
            return hashCode;
        }
    }
}
