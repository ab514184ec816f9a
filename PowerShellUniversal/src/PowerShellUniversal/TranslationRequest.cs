using System.Runtime.Serialization;

namespace PowerShellUniversal
 {
    /// <summary>
    /// Request for a translation
    /// </summary>
    [DataContract]
    public class TranslationRequest
    {
        /// <summary>
        /// The key value for the translation
        /// </summary>
        [DataMember(Order = 1)]
        public string Key { get; set; }
        /// <summary>
        /// The LanguageId for the translation.
        /// </summary>
        [DataMember(Order = 2)]
        public string LanguageId { get; set; }
    }
 }
