/*
 * Data-contract model for endpoint documentation: a name, description, roles, an authentication
 * flag, a script Definition and a URL. SerializerHint attributes tag the class with
 * "New-PSUEndpointDocumentation" and the properties with names such as "Name" and "Role". Identity
 * comes from Name alone, compared without regard to case, so Equals and GetHashCode together make
 * hashed collections treat two entries whose names differ only in casing as one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Management.Automation;

namespace PowerShellUniversal
{
    [DataContract]
    [SerializerHint("New-PSUEndpointDocumentation")]
    public class EndpointDocumentation : IConfigurationModel
    {
        [DataMember(Order = 1)]
        public long Id { get; set; }

        [DataMember(Order = 2)]
        [SerializerHint("Name")]
        public string Name { get; set; }

        [DataMember(Order = 3)]
        [SerializerHint("Description")]
        public string Description { get; set; }

        /// <summary>
        /// The DataMember orders jump from 3 to 5 here; Order 4 is not used by any member.
        /// </summary>
        [DataMember(Order = 5)]
        [SerializerHint("Authentication", typeof(SwitchParameter))]
        public bool Authentication { get; set; }

        [DataMember(Order = 6)]
        [SerializerHint("Role")]
        public List<string> Role { get; set; }

        /// <summary>
        /// Held as a string, even though its SerializerHint names ScriptBlock as the type.
        /// </summary>
        [DataMember(Order = 7)]
        [SerializerHint("Definition", typeof(ScriptBlock))]
        public string Definition { get; set; }

        [DataMember(Order = 8)]
        public bool ReadOnly { get; set; }

        [DataMember(Order = 9)]
        [SerializerHint("Url")]
        public string Url { get; set; }

        /// <summary>
        /// Only Name decides equality, so Id, Url, Role and the other members are ignored. Both
        /// objects need a non-null Name, because the other object's Name is dereferenced. Example:
        /// entries named "Users" and "USERS" are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var equals = obj as EndpointDocumentation;
            return equals != null && equals.Name.Equals(Name, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            // Ignores case, as Equals does.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Name);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
