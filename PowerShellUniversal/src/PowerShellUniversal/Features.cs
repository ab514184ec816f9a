/*
 * Flags that name product features; they combine bitwise, e.g. Api | Scripts | Pages = 19.
 */
using System;

namespace PowerShellUniversal
{
    [Flags]
    public enum Features
    {
        None = 0,
        Api = 1,
        Scripts = 2,
        Terminals = 4,
        Dashboards = 8,
        Pages = 16,
        RateLimiting = 32,
        PublishedFolders = 64,
        Templates = 128,
        Protect = 256,
        ServiceCatalog = 512
    }
}
