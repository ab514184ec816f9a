/*
 * Data contract for a named, tagged group of computers whose identity is its Name. Equality and
 * hashing ignore case and ignore Id, Description and Tags.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    [SerializerHint("New-PSUComputerGroup")]
    public class ComputerGroup : IModel
    {
        [DataMember(Order = 0)]
        public long Id { get; set; }

        [DataMember(Order = 1)]
        [SerializerHint("Name")]
        public string Name { get; set; }

        [DataMember(Order = 2)]
        [SerializerHint("Description")]
        public string Description { get; set; }

        /// <summary>
        /// Unlike Computer.Tags, this list has no initializer and is null until set.
        /// </summary>
        [DataMember(Order = 3)]
        [SerializerHint("Tags")]
        public List<string> Tags { get; set; }

        /// <summary>
        /// "Admins" and "ADMINS" compare equal here and also share a hash code.
        /// </summary>
        public override bool Equals(object obj)
        {
            var computer = obj as ComputerGroup;
            return computer != null && Name.EqualsIgnoreCase(computer.Name);
        }

        /// <summary>
        /// StringComparer.OrdinalIgnoreCase.GetHashCode throws ArgumentNullException for a null
        /// Name, so Name must be set before a group is used as a hash set entry or dictionary key.
        /// </summary>
        public override int GetHashCode()
        {
            // Ignores case, as Equals does.
            return System.StringComparer.OrdinalIgnoreCase.GetHashCode(Name);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
