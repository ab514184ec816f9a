/*
 * Sets the static Configuring flag when constructed and clears it on Dispose; all instances share
 * that one flag.
 */
using System;

namespace PowerShellUniversal
{
    public class ConfigurationScope : IDisposable
    {
        public static bool Configuring { get; private set; }

        public ConfigurationScope()
        {
            Configuring = true;
        }

        public void Dispose()
        {
            Configuring = false;
        }
    }
}
