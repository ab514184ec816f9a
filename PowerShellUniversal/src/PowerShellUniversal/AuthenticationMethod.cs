/*
 * Describes one configured authentication method as a data contract whose members carry orders 1
 * to 28, with all its settings kept as flat string and flag properties. Most properties also carry
 * a SerializerHint naming a parameter, and the class hint names Set-PSUAuthenticationMethod. Copy
 * gives a shallow clone. Equality and hashing both use only Type, so instances are told apart by
 * kind alone.
 */
using System;
using System.Runtime.Serialization;
using System.Management.Automation;
using System.Security;

namespace PowerShellUniversal
{
    [SerializerHint("Set-PSUAuthenticationMethod")]
    [DataContract]
    public class AuthenticationMethod : IModel
    {
        [DataMember(Order = 1)]
        public long Id { get; set; }

        [SerializerHint("Type")]
        [DataMember(Order = 2)]
        public AuthenticationMethodType Type { get;set;}
        [SerializerHint("ScriptBlock", typeof(ScriptBlock))]
        [DataMember(Order = 3)]
        public string Settings { get;set;}
        [SerializerHint("Disabled", typeof(SwitchParameter))]
        [DataMember(Order = 4)]
        public bool Disabled { get; set;}
        [SerializerHint("CallbackPath")]
        [DataMember(Order = 5)]
        public string CallbackPath { get; set; }
        [SerializerHint("ClientId")]
        [DataMember(Order = 6)]
        public string ClientId { get; set; }
        [SerializerHint("ClientSecret")]
        [DataMember(Order = 7)]
        public string ClientSecret { get; set; }
        [SerializerHint("Resource")]
        [DataMember(Order = 8)]
        public string Resource { get; set; }
        [SerializerHint("Authority")]
        [DataMember(Order = 9)]
        public string Authority { get; set; }
        [SerializerHint("SaveTokens", false)]
        [DataMember(Order = 10)]
        public bool SaveTokens { get; set; }
        [SerializerHint("UseTokenLifetime", false)]
        [DataMember(Order = 11)]
        public bool UseTokenLifetime { get; set; }
        [SerializerHint("GetClaimsFromUserInfoEndpoint", false)]
        [DataMember(Order = 12)]
        public bool GetClaimsFromUserInfoEndpoint { get; set; }
        [SerializerHint("CorrelationCookieSameSite")]
        [DataMember(Order = 13)]
        public string CorrelationCookieSameSite { get; set; }
        [SerializerHint("MetadataAddress")]
        [DataMember(Order = 14)]
        public string MetadataAddress { get; set; }
        [SerializerHint("Wtrealm")]
        [DataMember(Order = 15)]
        public string Wtrealm { get; set; }
        [SerializerHint("Wreply")]
        [DataMember(Order = 16)]
        public string Wreply { get; set; }
        [SerializerHint("EntityId")]
        [DataMember(Order = 17)]
        public string EntityId { get; set; }
        [SerializerHint("IdentityProviderEntityId")]
        [DataMember(Order = 18)]
        public string IdentityProviderEntityId { get; set; }
        [SerializerHint("ServiceCertificate")]
        [DataMember(Order = 19)]
        public string ServiceCertificate { get; set; }
        /// <summary>
        /// ServiceCertificatePassword and Configure have no DataMember, so a data contract
        /// serializer leaves them out under [DataContract]. They exist only on the in-memory
        /// object.
        /// </summary>
        [SerializerHint("ServiceCertificatePassword")]
        public SecureString ServiceCertificatePassword { get; set; }
        [SerializerHint("Configure", typeof(ScriptBlock))]
        public ScriptBlock Configure { get; set; }
        /// <summary>
        /// LoadMetadata is serialized but has no SerializerHint, as with Id and Source.
        /// </summary>
        [DataMember(Order = 20)]
        public bool LoadMetadata { get; set; } = false;
        [SerializerHint("SigningKey")]
        [DataMember(Order = 21)]
        public string SigningKey { get; set; }
        [SerializerHint("SingleSignOnServiceUrl")]
        [DataMember(Order = 22)]
        public string SingleSignOnServiceUrl { get; set; }
        [SerializerHint("RequireMfa", typeof(SwitchParameter))]
        [DataMember(Order = 23)]
        public bool RequireMfa { get; set; } = false;
        [SerializerHint("LogoutUrl")]
        [DataMember(Order = 24)]
        public string LogoutUrl { get; set; }
        [DataMember(Order = 25)]
        public string Source { get; set; }
        /// <summary>
        /// The hint's second argument matches the property's starting value. ResponseType and the
        /// flags hinted with false work the same way.
        /// </summary>
        [SerializerHint("Scopes", "openid profile groups")]
        [DataMember(Order = 26)]
        public string Scopes { get;set;} = "openid profile groups";
        [SerializerHint("ResponseType", "code")]
        [DataMember(Order = 27)]
        public string ResponseType { get;set;} = "code";
        [SerializerHint("AllowUnsolicitedAuthnResponse", typeof(SwitchParameter))]
        [DataMember(Order = 28)]
        public bool AllowUnsolicitedAuthnResponse { get;set; } = false;
        /// <summary>
        /// MemberwiseClone copies shallowly. Value fields are duplicated, but reference members
        /// such as the SecureString password and the Configure ScriptBlock are the same objects in
        /// copy and original, so disposing or changing one affects both.
        /// </summary>
        public AuthenticationMethod Copy()
        {
            return (AuthenticationMethod)this.MemberwiseClone();
        }
        /// <summary>
        /// Equality looks only at Type. Two methods with the same Type but a different Id or
        /// ClientId compare equal, so a HashSet or Distinct keeps only the first of them. Null or
        /// any other type gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var method = obj as AuthenticationMethod;

            if (method == null)
                return false;

            return method.Type == Type;
        }

        /// <summary>
        /// Hashes Type alone, so objects that are equal under Equals share a hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return Type.GetHashCode();
        }
    }
}
