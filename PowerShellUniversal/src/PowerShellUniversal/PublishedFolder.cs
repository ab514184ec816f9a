/*
 * Maps a request path to a folder Path for data-contract serialization, with a role list,
 * authentication and impersonation switches, default documents and a name. Folders compare and
 * hash by RequestPath alone, ignoring case.
 */
using System.Management.Automation;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    [SerializerHint("New-PSUPublishedFolder")]
    public class PublishedFolder : IConfigurationModel
    {
        [DataMember(Order = 1)]
        public long Id { get; set; }

        [DataMember(Order = 2)]
        [SerializerHint("RequestPath")]
        public string RequestPath { get; set; }

        [DataMember(Order = 3)]
        [SerializerHint("Path")]
        public string Path { get; set; }

        [DataMember(Order = 4)]
        [SerializerHint("Role")]
        public string[] Role { get; set; }

        /// <summary>
        /// The bool is paired with SwitchParameter in the hint, as is Impersonation below.
        /// </summary>
        [DataMember(Order = 5)]
        [SerializerHint("Authentication", typeof(SwitchParameter))]
        public bool Authentication { get; set; }

        [DataMember(Order= 6)]
        [SerializerHint("DefaultDocument")]
        public string[] DefaultDocument { get; set; }

        [DataMember(Order = 7)]
        [SerializerHint("Impersonation", typeof(SwitchParameter))]
        public bool Impersonation { get; set; }

        [DataMember(Order = 8)]
        public bool ReadOnly { get; set; }

        [DataMember(Order = 10)]
        [SerializerHint("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Path, Name and Id are ignored, so "/files" and "/Files" count as the same folder even
        /// when they point at different directories. The hash uses the same case-insensitive
        /// comparer, so equal folders also hash alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is PublishedFolder folder && folder.RequestPath.Equals(RequestPath, System.StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return System.StringComparer.OrdinalIgnoreCase.GetHashCode(RequestPath);
        }
    }
}
