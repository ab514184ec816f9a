/*
 * Model that binds a key combination to a script, run with an environment, credential and
 * parameters, plus a HookId that Equals and the hash also cover. Description is derived from
 * ModifierKeys and Keys on each read rather than stored.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [SerializerHint("New-PSUHotKey", null)]
    [DataContract]
    public class HotKey : IModel
    {
        [DataMember(Order = 1)]
        public long Id { get; set; }
        /// <summary>
        /// Takes part in equality, so two hot keys that differ only by HookId count as different.
        /// </summary>
        [DataMember(Order = 2)]
        public int HookId { get; set; }

        [SerializerHint("Script", null)]
        [DataMember(Order = 3)]
        public string Script { get; set; }
        
        [SerializerHint("Environment", null)]
        [DataMember(Order = 4)]
        public string Environment { get; set; }
        
        [SerializerHint("Credential", null)]
        [DataMember(Order = 5)]
        public string Credential { get; set; }
        
        [SerializerHint("ModifierKeys", null)]
        [DataMember(Order = 6)]
        public ModifierKeys ModifierKeys { get; set; }
        
        [SerializerHint("Keys", null)]
        [DataMember(Order = 7)]
        public Keys Keys { get; set; }

        /// <summary>
        /// Has no initializer, unlike Parameters in the other script models, so it stays null until
        /// assigned.
        /// </summary>
        [SerializerHint("Parameters", null)]
        [DataMember(Order = 8)]
        public List<ScheduleParameter> Parameters { get; set; }

        /// <summary>
        /// Built on each read as the modifier name, then "+", then the key name. It has no setter
        /// and is left out of Equals, because the two fields it comes from are already compared.
        /// </summary>
        [DataMember]
        public string Description
        {
            get
            {
                return ModifierKeys.ToString() + "+" + Keys.ToString();
            }
        }

        public override bool Equals(object obj)
        {
            // Strings match ordinally, enums by value, and Parameters by list reference, where two
            // null lists count as equal and two separate lists never do.
            return obj is HotKey key &&
                   Id == key.Id &&
                   HookId == key.HookId &&
                   Script == key.Script &&
                   Environment == key.Environment &&
                   Credential == key.Credential &&
                   ModifierKeys == key.ModifierKeys &&
                   Keys == key.Keys &&
                   EqualityComparer<List<ScheduleParameter>>.Default.Equals(Parameters, key.Parameters);
        }

        public override int GetHashCode()
        {
            // Folds in the same eight fields that Equals compares, each multiplied into the
            // running total, so hot keys that are equal always hash alike.
            var hashCode = 1991695365;
            hashCode = hashCode * -1521134295 + Id.GetHashCode();
            hashCode = hashCode * -1521134295 + HookId.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Script);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Environment);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Credential);
            hashCode = hashCode * -1521134295 + ModifierKeys.GetHashCode();
            hashCode = hashCode * -1521134295 + Keys.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<List<ScheduleParameter>>.Default.GetHashCode(Parameters);
            return hashCode;
        }
    }
}
