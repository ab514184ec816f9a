/*
 * Holds server startup settings: repository path, connection string, TLS certificate and optional
 * HTTP and HTTPS port numbers.
 */
using System.Security.Cryptography.X509Certificates;

namespace PowerShellUniversal
{
    public class ServerSettings
    {
        public string RepositoryPath { get; set; }
        public string ConnectionString { get; set; }
        public X509Certificate2 Certificate { get; set; }
        /// <summary>
        /// Both ports are nullable, so an unset port can be told apart from any number.
        /// </summary>
        public int? HttpsPort { get; set; }
        public int? HttpPort { get; set; }
    }
}
