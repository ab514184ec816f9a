/*
 * Model that binds a file extension to a script, run with a chosen environment, credential and
 * parameter list. Equals compares all six stored fields, and GetHashCode folds in the same six, so
 * equal associations hash alike.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [SerializerHint("New-PSUFileAssociation", null)]
    [DataContract]
    public class FileAssociation : IModel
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

        [SerializerHint("Parameters", null)]
        [DataMember(Order = 5)]
        public List<ScheduleParameter> Parameters { get; set; } = new List<ScheduleParameter>();

        [SerializerHint("Extension", null)]
        [DataMember(Order = 6)]
        public string Extension { get; set; }

        public override bool Equals(object obj)
        {
            // Strings are compared ordinally and are case-sensitive. Parameters goes through the
            // default comparer, and List does not override Equals, so two separate lists with
            // identical items make associations unequal. Only a shared list instance, or two
            // nulls, will match.
            return obj is FileAssociation association &&
                   Id == association.Id &&
                   Script == association.Script &&
                   Environment == association.Environment &&
                   Credential == association.Credential &&
                   EqualityComparer<List<ScheduleParameter>>.Default.Equals(Parameters, association.Parameters) &&
                   Extension == association.Extension;
        }

        public override int GetHashCode()
        {
            // Each step multiplies the running total by a fixed constant and adds one field's
            // hash, with overflow wrapping under the C# default of unchecked arithmetic. A null
            // string or list adds 0 through EqualityComparer Default. The set of fields must stay
            // in step with Equals.
            var hashCode = 1565381383;
            hashCode = hashCode * -1521134295 + Id.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Script);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Environment);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Credential);
            hashCode = hashCode * -1521134295 + EqualityComparer<List<ScheduleParameter>>.Default.GetHashCode(Parameters);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Extension);
            return hashCode;
        }
    }
}
