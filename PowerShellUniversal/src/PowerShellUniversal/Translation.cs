/*
 * Maps string keys to translated text for one language. Translations are identified by LanguageId
 * ignoring case, so "en" and "EN" count as the same translation. Strings starts as an empty
 * dictionary, so StringCount is 0 until entries are added.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Management.Automation;

namespace PowerShellUniversal
{
    [SerializerHint("New-PSUTranslation", (Type)null, true)]
    [DataContract]
    public class Translation : IConfigurationModel
    {
        [DataMember(Order = 1)]
        public long Id { get; set; }

        [SerializerHint("LanguageId")]
        [DataMember(Order = 2)]
        public string LanguageId { get; set; }

        [SerializerHint("Name")]
        [DataMember(Order = 3)]
        public string Name { get; set; }

        [DataMember(Order = 4)]
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Not a DataMember and recomputed on every read. It throws NullReferenceException if
        /// Strings has been set to null.
        /// </summary>
        public int StringCount => Strings.Count;

        public override bool Equals(object obj)
        {
            var other = obj as Translation;
            return other != null && LanguageId.EqualsIgnoreCase(other.LanguageId);
        }

        /// <summary>
        /// Ignores case, as Equals does. A null LanguageId hashes without error.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 1302228726;
            hashCode = hashCode * -1521134295 + StringComparer.OrdinalIgnoreCase.GetHashCode(LanguageId ?? string.Empty);
            return hashCode;
        }

        /// <summary>
        /// The dictionary uses the default string comparer, so keys are case-sensitive: "Save" and
        /// "save" are two separate entries.
        /// </summary>
        [SerializerHint("Strings")]
        [DataMember(Order = 5)]
        public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
    }
}
