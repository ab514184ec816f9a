/*
 * Model that binds a protocol name to a script, run with an environment, credential and
 * parameters. Equals and GetHashCode both cover all six stored fields.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [SerializerHint("New-PSUProtocolHandler", null)]
    [DataContract]
    public class ProtocolHandler : IModel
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
        /// Starts as a new list for each instance, so two freshly built handlers compare unequal
        /// through this field unless they are given the same list.
        /// </summary>
        [SerializerHint("Parameters", null)]
        [DataMember(Order = 5)]
        public List<ScheduleParameter> Parameters { get; set; } = new List<ScheduleParameter>();

        [SerializerHint("Protocol", null)]
        [DataMember(Order = 6)]
        public string Protocol { get; set; }

        public override bool Equals(object obj)
        {
            // Protocol is compared with ordinal, case-sensitive string equality, so "Foo" and
            // "foo" count as different handlers.
            return obj is ProtocolHandler handler &&
                   Id == handler.Id &&
                   Script == handler.Script &&
                   Environment == handler.Environment &&
                   Credential == handler.Credential &&
                   EqualityComparer<List<ScheduleParameter>>.Default.Equals(Parameters, handler.Parameters) &&
                   Protocol == handler.Protocol;
        }

        public override int GetHashCode()
        {
            // Follows the same fields as Equals: a seed, then a multiply and add for each field,
            // with a null Script, Environment, Credential, Parameters or Protocol contributing 0.
            var hashCode = 283266210;
            hashCode = hashCode * -1521134295 + Id.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Script);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Environment);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Credential);
            hashCode = hashCode * -1521134295 + EqualityComparer<List<ScheduleParameter>>.Default.GetHashCode(Parameters);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Protocol);
            return hashCode;
        }
    }
}
