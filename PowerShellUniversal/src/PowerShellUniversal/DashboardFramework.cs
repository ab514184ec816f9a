/*
 * Identifies a dashboard framework by name and version, parsed from and printed as a
 * "name:version" string, along with lists of templates, snippets and page templates. Equality
 * compares Name and Version ignoring case, and the hash code follows the same rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [SerializerHint("New-PSUDashboardFramework")]
    [DataContract]
    public class DashboardFramework : IModel
    {
        /// <summary>
        /// Splits on ':' and keeps the first and last pieces. "Charts:2.1.0" gives Name "Charts"
        /// and Version "2.1.0". "a:b:c" drops "b". A string with no colon sets both to the whole
        /// string, and a null argument throws.
        /// </summary>
        public DashboardFramework(string nameVersion)
        {
            Name = nameVersion.Split(':').First();
            Version = nameVersion.Split(':').Last();
        }

        public DashboardFramework()
        {
        }

        [DataMember(Order = 1)]
        public long Id { get;set;}
        [SerializerHint("Name")]
        [DataMember(Order = 2)]
        public string Name { get;set;}
        [SerializerHint("Path")]
        [DataMember(Order = 3)]
        public string Path { get;set;}
        [SerializerHint("Version")]
        [DataMember(Order = 4)]
        public string Version { get;set;}
        [DataMember(Order = 5)]
        public bool Latest { get;set;}
        [DataMember(Order = 6)]
        public List<string> Templates { get;set;} = new List<string>();
        [DataMember(Order = 7)]
        public List<string> Snippets { get; set; } = new List<string>();
        [DataMember(Order = 8)]
        public List<string> PageTemplates { get; set; } = new List<string>();

        public override bool Equals(object obj)
        {
            var framework = obj as DashboardFramework;

            // Throws NullReferenceException when the other object's Name or Version is null. A
            // null on this side just gives false.
            return framework != null && framework.Name.Equals(Name, StringComparison.OrdinalIgnoreCase) && framework.Version.Equals(Version, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Built from hashes that ignore case, as Equals does. Summing the hashes can overflow,
        /// which wraps without error in the default unchecked context.
        /// </summary>
        public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(Name) + StringComparer.OrdinalIgnoreCase.GetHashCode(Version);
        /// <summary>
        /// Rebuilds the constructor's format, so new DashboardFramework(f.ToString()) equals f
        /// whenever Name and Version contain no colon.
        /// </summary>
        public override string ToString() => Name + ":" + Version;
    }
}
