/*
 * Records a product version string with the date it was installed.
 */
using System;

namespace PowerShellUniversal
{
    public class ProductVersion : IModel
    {
        public long Id { get; set; }
        public string Version { get; set; }
        public DateTime InstallDate { get; set; }
    }
}
