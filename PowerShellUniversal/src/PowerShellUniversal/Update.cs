/*
 * A plain record of one available release: the version and release date as strings, download URLs
 * for the Windows installer and for each platform's archive, a flag for each platform, and the
 * release notes.
 */
using System;
using Newtonsoft.Json;

namespace PowerShellUniversal
{
    public class Update
    {
        public string Version { get; set; }
        public string ReleaseDate { get; set; }
        public string WinMsiUrl { get; set; }
        public string WinZipUrl { get; set; }
        public string LinuxZipUrl { get; set; }
        public string OsxZipUrl { get; set; }
        public bool Windows { get; set; }
        public bool Linux { get; set; }
        public bool Osx { get; set; }
        public string Notes { get; set; }
    }
}
