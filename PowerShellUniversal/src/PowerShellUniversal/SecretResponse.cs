using System.Runtime.Serialization;
namespace PowerShellUniversal
{
    /// <summary>
    /// Response for a secret
    /// </summary>
    [DataContract]
    public class SecretResponse
    {
        /// <summary>
        /// Username of the credential. Only populated for credentials.
        /// </summary>
        [DataMember(Order = 1)]
        public string UserName { get; set; }
        /// <summary>
        /// Password of the credential. Only populated for credentials.
        /// </summary>
        [DataMember(Order = 2)]
        public string Password { get; set; }
        /// <summary>
        /// Secret of the credential. Only populated for secrets.
        /// </summary>
        [DataMember(Order = 3)]
        public string Secret { get; set; }
    }
}
