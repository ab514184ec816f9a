/*
 * Stored record of a database version number and the time that version was applied.
 */
using System;

namespace PowerShellUniversal
{
    public class DbVersion : IModel
    {
        public long Id { get; set; }
        public int DatabaseVersion { get; set; }
        public DateTime UpgradeDate { get; set; }
    }
}
