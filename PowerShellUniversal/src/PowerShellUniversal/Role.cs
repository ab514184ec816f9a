/*
 * Defines a role as a data-contract model with a name, description, policy text, claim type and
 * value, default route and nested role names. Role identity is the Name alone, compared without
 * regard to case, and Equals and GetHashCode follow that rule. BuiltInRoles lists four fixed role
 * names that are shared across all instances.
 */
using System;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    [SerializerHint("New-PSURole")]
    public class Role : IConfigurationModel
    {
        /// <summary>
        /// A static list of the four built-in role names. Because Equals ignores case, a Role named
        /// "reader" equals one named "Reader".
        /// </summary>
        public static string[] BuiltInRoles = new string[]
        {
            "Administrator",
            "Execute",
            "Operator",
            "Reader"
        };

        [DataMember(Order = 1)]
        public long Id { get; set; }

        [DataMember(Order = 2)]
        [SerializerHint("Name")]
        public string Name { get; set; }

        [DataMember(Order = 3)]
        [SerializerHint("Description")]
        public string Description { get; set; }

        /// <summary>
        /// Policy is held as a string, while its SerializerHint names ScriptBlock as the type; the
        /// same pattern pairs Disabled with SwitchParameter.
        /// </summary>
        [DataMember(Order = 4)]
        [SerializerHint("Policy", typeof(System.Management.Automation.ScriptBlock))]
        public string Policy { get; set; }

        [DataMember(Order = 5)]
        [SerializerHint("ClaimType")]
        public string ClaimType { get; set; }

        [DataMember(Order = 6)]
        [SerializerHint("ClaimValue")]
        public string ClaimValue { get; set; }

        [DataMember(Order = 7)]
        [SerializerHint("Disabled", typeof(System.Management.Automation.SwitchParameter))]
        public bool Disabled { get; set; }

        [DataMember(Order = 8)]
        public bool ReadOnly { get; set; }

        [DataMember(Order = 9)]
        [SerializerHint("DefaultRoute")]
        public string DefaultRoute { get; set; }

        [DataMember(Order = 10)]
        [SerializerHint("Roles")]
        public string[] Roles { get; set; }

        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object obj)
        {
            Role role = obj as Role;
            // Only Name is compared, ignoring case, so two roles with different Ids, policies or
            // claims are equal when their names match. A non-Role argument yields false through
            // the "as" cast.
            return role != null && role.Name.Equals(Name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Hashes the name ignoring case, as Equals does, so "Reader" and "reader" hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Name);
        }
    }

}
