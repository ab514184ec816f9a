/*
 * Describes a health check in two ways: DataMember attributes set its data contract, and
 * SerializerHint attributes map its properties to New-PSUHealthCheck parameters. The script is
 * kept as a string but hinted as a ScriptBlock, and the three switch flags start false.
 */
using System.Collections;
using System.ComponentModel;
using System.Management.Automation;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{

    /// <summary>
    /// Health check emitted as New-PSUHealthCheck. Equality is by name, ignoring case.
    /// </summary>
    [SerializerHint("New-PSUHealthCheck")]
    [DataContract]
    public class CustomHealthCheck : IModel
    {
        [DataMember(Order = 0)]
        public long Id { get; set; }

        [DataMember(Order = 1)]
        [SerializerHint("Name")]
        public string Name { get; set; }

        [DataMember(Order = 2)]
        [SerializerHint("Description")]
        public string Description { get; set; }

        [DataMember(Order = 3)]
        [SerializerHint("DisableUnix", typeof(SwitchParameter))]
        public bool DisableUnix { get; set; } = false;

        [DataMember(Order = 4)]
        [SerializerHint("DisableWindows", typeof(SwitchParameter))]
        public bool DisableWindows { get; set; } = false;

        /// <summary>
        /// Holds script text; the hint's ScriptBlock type means it is emitted as a script block
        /// parameter, not as a quoted string.
        /// </summary>
        [DataMember(Order = 5)]
        [SerializerHint("ScriptBlock", typeof(ScriptBlock))]
        public string ScriptBlock { get; set; }

        /// <summary>
        /// Carries no DataMember, so Options is not sent over the contract. Order 6 is therefore
        /// unused.
        /// </summary>
        [SerializerHint("Options")]
        public Hashtable Options { get; set; }

        [DataMember(Order = 7)]
        [SerializerHint("Disabled", typeof(SwitchParameter))]
        public bool Disabled { get; set; } = false;

        /// <summary>
        /// BuiltIn has neither attribute, so it is not carried in the data contract and not emitted
        /// as a parameter.
        /// </summary>
        public bool BuiltIn { get; set; }

        public override bool Equals(object obj)
        {
            var health = obj as CustomHealthCheck;
            return health != null && health.Name.EqualsIgnoreCase(Name);
        }

        /// <summary>
        /// OrdinalIgnoreCase.GetHashCode throws ArgumentNullException for a null Name, so a check
        /// without a name cannot be used as a hash key.
        /// </summary>
        public override int GetHashCode()
        {
            // Ignores case, as Equals does.
            return System.StringComparer.OrdinalIgnoreCase.GetHashCode(Name);
        }
    }
}
