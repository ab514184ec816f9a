/*
 * Data-contract record of a folder identified by its Path, with a FolderType and a ReadOnly flag;
 * equality, hashing and ToString each use Path.
 */
using System;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    public class Folder : IModel
    {
        public Folder()
        {

        }

        public Folder(string path)
        {
            Path = path;
        }

        [DataMember(Order = 1)]
        public long Id { get; set; }

        [DataMember(Order = 2)]
        public string Path { get; set; }

        [DataMember(Order = 3)]
        public FolderType Type { get; set; }

        [DataMember(Order = 4)]
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Compares Path case-sensitively and ignores Id, Type and ReadOnly, so "/a" and "/A" are
        /// different folders. The other object's Path must be non-null, since it is dereferenced.
        /// </summary>
        public override bool Equals(object obj)
        {
            var equals = obj as Folder;
            return equals != null && equals.Path.Equals(Path, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            return Path.GetHashCode();
        }

        public override string ToString()
        {
            return Path;
        }
    }
}
