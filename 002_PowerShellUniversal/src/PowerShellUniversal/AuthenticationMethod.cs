using System;
using System.Management.Automation;
using System.Security;

namespace PowerShellUniversal
{
    /// <summary>
    /// Settings for one sign-in method, written out as a Set-PSUAuthenticationMethod call with one
    /// parameter per hinted property.
    /// </summary>
    [SerializerHint("Set-PSUAuthenticationMethod")]
    public class AuthenticationMethod : IModel
    {
        public long Id { get; set; }

        [SerializerHint("Type")]
        public AuthenticationMethodType Type { get;set;}
        /// <summary>
        /// Stored as text but emitted as a script block parameter.
        /// </summary>
        [SerializerHint("ScriptBlock", typeof(ScriptBlock))]
        public string Settings { get;set;}
        [SerializerHint("Disabled", typeof(SwitchParameter))]
        public bool Disabled { get; set;}
        [SerializerHint("CallbackPath")]
        public string CallbackPath { get; set; }
        [SerializerHint("ClientId")]
        public string ClientId { get; set; }
        [SerializerHint("ClientSecret")]
        public string ClientSecret { get; set; }
        [SerializerHint("Resource")]
        public string Resource { get; set; }
        [SerializerHint("Authority")]
        public string Authority { get; set; }
        [SerializerHint("SaveTokens", false)]
        public bool SaveTokens { get; set; }
        [SerializerHint("UseTokenLifetime", false)]
        public bool UseTokenLifetime { get; set; }
        [SerializerHint("GetClaimsFromUserInfoEndpoint", false)]
        public bool GetClaimsFromUserInfoEndpoint { get; set; }
        [SerializerHint("CorrelationCookieSameSite")]
        public string CorrelationCookieSameSite { get; set; }
        [SerializerHint("MetadataAddress")]
        public string MetadataAddress { get; set; }
        [SerializerHint("Wtrealm")]
        public string Wtrealm { get; set; }
        [SerializerHint("Wreply")]
        public string Wreply { get; set; }
        [SerializerHint("EntityId")]
        public string EntityId { get; set; }
        [SerializerHint("IdentityProviderEntityId")]
        public string IdentityProviderEntityId { get; set; }
        [SerializerHint("ServiceCertificate")]
        public string ServiceCertificate { get; set; }
        [SerializerHint("ServiceCertificatePassword")]
        public SecureString ServiceCertificatePassword { get; set; }
        [SerializerHint("Configure", typeof(ScriptBlock))]
        public ScriptBlock Configure { get; set; }
        /// <summary>
        /// Carries no serializer hint, so it is never written to the emitted command.
        /// </summary>
        public bool LoadMetadata { get; set; } = false;
        [SerializerHint("SigningKey")]
        public string SigningKey { get; set; }
        [SerializerHint("SingleSignOnServiceUrl")]
        public string SingleSignOnServiceUrl { get; set; }
        [SerializerHint("RequireMfa", typeof(SwitchParameter))]
        public bool RequireMfa { get; set; } = false;
        [SerializerHint("LogoutUrl")]
        public string LogoutUrl { get; set; }
        public string Source { get; set; }
        /// <summary>
        /// The default here must match the hint's default, which is presumably left out of the
        /// output when equal.
        /// </summary>
        [SerializerHint("Scopes", "openid profile groups")]
        public string Scopes { get;set;} = "openid profile groups";
        [SerializerHint("ResponseType", "code")]
        public string ResponseType { get;set;} = "code";
        [SerializerHint("AllowUnsolicitedAuthnResponse", typeof(SwitchParameter))]
        public bool AllowUnsolicitedAuthnResponse { get;set; } = false;
        /// <summary>
        /// Shallow copy. The SecureString and ScriptBlock references are shared with the original,
        /// so disposing one affects both.
        /// </summary>
        public AuthenticationMethod Copy()
        {
            return (AuthenticationMethod)this.MemberwiseClone();
        }
        /// <summary>
        /// Two methods are equal when their Type matches, whatever their other settings are. A set
        /// keyed on this holds at most one method per type.
        /// </summary>
        public override bool Equals(object obj)
        {
            var method = obj as AuthenticationMethod;

            if (method == null)
                return false;

            return method.Type == Type;
        }

        /// <summary>
        /// Must stay consistent with Equals, so it hashes only Type.
        /// </summary>
        public override int GetHashCode()
        {
            return Type.GetHashCode();
        }
    }
}
