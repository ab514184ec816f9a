/*
 * A tag is a named label with an optional color and description. Two tags are the same when their
 * names match ignoring case, so sets and dictionaries of tags merge "Prod" and "prod" into one
 * entry. Editable and ReadOnly both start false.
 */
using System;
using System.Management.Automation;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    [SerializerHint("New-PSUTag")]
    public class Tag : IConfigurationModel
    {
        /// <summary>
        /// Sets only Name; Color, Description, Id and the flags keep their default values.
        /// </summary>
        public Tag(string name)
        {
            Name = name;
        }

        public Tag()
        {

        }

        [DataMember(Order = 1)]
        public long Id { get; set; }

        [SerializerHint("Name")]
        [DataMember(Order = 2)]
        public string Name { get; set; }

        [SerializerHint("Color")]
        [DataMember(Order = 3)]
        public string Color { get; set; }

        [SerializerHint("Description")]
        [DataMember(Order = 4)]
        public string Description { get; set; }

        [DataMember(Order = 5)]
        public bool Editable { get; set; } = false;

        [DataMember(Order = 6)]
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Returns Name unchanged, so a tag with no name prints as null.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Names compare and hash case-insensitively, so "Prod" and "prod" are the same tag. A null
        /// Name throws in Equals and hashes as empty.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as Tag;
            return other != null && other.Name.Equals(Name, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Name ?? string.Empty);
        }
    }
}
