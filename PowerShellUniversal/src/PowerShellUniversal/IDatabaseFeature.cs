/*
 * A feature that provides the database. GetDatabase returns an IDatabase from a service provider
 * and connection string, InitializeDatabase takes configuration, and Singleton is a flag.
 */
using Microsoft.Extensions.Configuration;
using System;
using UniversalAutomation;

namespace PowerShellUniversal
{
    public interface IDatabaseFeature : IFeature
    {
        bool Singleton { get; }

        IDatabase GetDatabase(IServiceProvider serviceProvider, string connectionString);

        void InitializeDatabase(IConfiguration configuration);
    }
}
