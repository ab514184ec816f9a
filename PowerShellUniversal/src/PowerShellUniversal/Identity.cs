using System;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    public class Identity : IModel
    {
        /// <summary>
        /// Parameterless constructor for serializers. Every member keeps its default.
        /// </summary>
        public Identity()
        {
                
        }
        /// <summary>
        /// Create a new Identity
        /// </summary>
        /// <param name="name">Name of the identity</param>
        public Identity(string name)
        {
            this.Name = name;
        }
        /// <summary>
        /// Id of the Identity
        /// </summary>
        [DataMember(Order = 1)]
        public long Id { get; set; }
        /// <summary>
        /// Name of the identiy
        /// </summary>
        [DataMember(Order = 2)]
        public string Name { get; set; }
        /// <summary>
        /// The source of the identity
        /// </summary>
        [DataMember(Order = 3)]
        public IdentitySource Source { get; set; }
        /// <summary>
        /// The role associated with the identity
        /// </summary>
        [Obsolete]
        public Role Role { get; set; }
        /// <summary>
        /// The role associated with the identity
        /// </summary>
        [DataMember(Order = 4)]
        public string RoleName { get; set; }
        /// <summary>
        /// Roles is a view over RoleName, not separate storage. Writing ["a","b"] stores "a,b", and
        /// reading it back splits on commas with no trimming, so "a, b" reads as "a" and " b". A
        /// role name that contains a comma comes back as two roles.
        /// </summary>
        [DataMember(Order = 5)]
        public string[] Roles 
        {
            get => this.RoleName?.Split(',');
            set
            {
                // Null clears RoleName, so the getter also returns null. An empty array instead
                // stores "" and reads back as a single empty string.
                if (value == null)
                {
                    this.RoleName = null;
                    return;
                }
                
                this.RoleName = string.Join(",", value);
            }
        }
        /// <summary>
        /// The name of the secure variable for the secret
        /// </summary>
        [DataMember(Order = 6)]
        public string CredentialVault { get; set; }
        /// <summary>
        /// The encrypted password
        /// </summary>
        [DataMember(Order = 7)]
        public string Password { get; set; }
        /// <summary>
        /// The identity uses a local account.
        /// </summary>
        [DataMember(Order = 8)]
        public bool LocalAccount
        {
            // LocalAccount is derived from CredentialVault. It is true only when a vault name is
            // present.
            get => this.CredentialVault.IsNotNullOrEmpty();
            set
            {
                // Setting true has no effect. Only false changes state, by clearing
                // CredentialVault, so a deserialized true cannot create a vault.
                if (value == false)
                {
                    this.CredentialVault = null;
                }
            }
        }
        /// <summary>
        /// If set, the old password that must be provided
        /// </summary>
        [DataMember(Order = 9)]
        public string OldPassword { get; set; }
        
        /// <summary>
        /// Stored as a plain string. Nothing in this type parses or validates it.
        /// </summary>
        [DataMember(Order = 10)]
        public string Settings { get; set; }
    }

    /// <summary>
    /// Carries one flag, AppCodeByDefault. It has no DataContract, so all public properties
    /// serialize by the library's defaults.
    /// </summary>
    public class IdentitySettings
    {
        public bool AppCodeByDefault { get; set; }
    }
}
