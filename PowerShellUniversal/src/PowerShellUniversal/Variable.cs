/*
 * Configuration model for a named variable holding a value, credential fields, a vault name, roles
 * and flags. DataMember orders fix the data contract sequence, and SerializerHint attributes pair
 * properties with names such as New-PSUVariable and Name. Equality and hashing use only the name,
 * ignoring case, and DisplayValue tries to read Value as PowerShell-serialized data.
 */
using System;
using System.Runtime.Serialization;
using System.Management.Automation;

namespace PowerShellUniversal
{
    [SerializerHint("New-PSUVariable")]
    [DataContract]
    public class Variable : IConfigurationModel
    {
        public Variable()
        {

        }

        public Variable(string name)
        {
            Name = name;
        }

        [DataMember(Order = 1)]
        public long Id { get; set;}

        [SerializerHint("Name")]
        [DataMember(Order = 2)]
        public string Name {get;set;}

        [SerializerHint("Value", typeof(VariableValue))]
        [DataMember(Order = 3)]
        public string Value {get;set;}

        [DataMember(Order = 4)]
        public string UserName {get;set;}

        [DataMember(Order = 5)]
        public string Password {get;set;}

        [DataMember(Order = 6)]
        public bool Secret {get;set;}

        [SerializerHint("Vault")]
        [DataMember(Order = 7)]
        public string Vault {get;set;}

        [DataMember(Order = 8)]
        [SerializerHint("Type")]
        public string Type {get;set;}

        [SerializerHint("Description")]
        [DataMember(Order = 9)]
        public string Description {get;set;}

        [DataMember(Order = 10)]
        public bool MissingSecret { get; set; }

        [SerializerHint("DisableRunAsSupport", typeof(SwitchParameter))]
        [DataMember(Order = 11)]
        public bool DisableRunAsSupport { get; set; }
        
        [DataMember(Order = 12)]
        public bool DeleteSecret { get; set; }

        [DataMember(Order = 13)]
        public bool ReadOnly { get; set; }

        [DataMember(Order = 14)]
        [SerializerHint("Database", typeof(SwitchParameter))]
        public bool Database {get;set;}

        [DataMember(Order = 15)]
        [SerializerHint("Role")]
        public string[] Role {get;set;}

        [DataMember(Order = 16)]
        public bool Force {get;set;}

        /// <summary>
        /// Computed on every read, so each serialization runs PSSerializer.Deserialize again. With
        /// no Order, DataContractSerializer writes it before the ordered members.
        /// </summary>
        [DataMember]
        public string DisplayValue => GetDisplayValue();

        /// <summary>
        /// "Temp" and "TEMP" compare equal whatever their values; a null Name on obj throws
        /// NullReferenceException.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Variable var && var.Name.Equals(Name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Uses the same case-insensitive comparer as Equals, so sets and dictionary keys treat
        /// names differing only in case as one; a null Name throws ArgumentNullException.
        /// </summary>
        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Name);
        }

        /// <summary>
        /// Null or empty Value gives "". Otherwise it returns the deserialized object's ToString.
        /// Any failure, including text that is not PowerShell-serialized data or a null result,
        /// falls back to the raw Value.
        /// </summary>
        private string GetDisplayValue()
        {
            if (string.IsNullOrEmpty(Value))
                return string.Empty;

            try
            {
                return PSSerializer.Deserialize(Value).ToString();
            }
            catch
            {
                return Value;
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
