/*
 * Tree node for a file-system entry with its name, full name, a leaf flag, optional content and
 * child Items.
 */
using System.Collections.Generic;

namespace PowerShellUniversal
{
    public class FileSystemItem
    {
        public string Name { get; set; }

        public string FullName { get; set; }

        public bool IsLeaf { get; set; }
        
        /// <summary>
        /// Starts empty, so leaves can be walked without null checks.
        /// </summary>
        public List<FileSystemItem> Items { get; set; } = new List<FileSystemItem>();

        public string Content { get; set; }
    }
}
