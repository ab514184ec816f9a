/*
 * Secret vault access: typed reads, existence checks, writes of strings or PSCredentials,
 * deletion, vault listing, import as Variables, default vault registration, string encryption and
 * decryption, and running a function under a credential.
 */
using System.Management.Automation;
using System.Security.Cryptography.X509Certificates;
using PowerShellUniversal;

namespace UniversalAutomation
{
    public interface ISecretManagerService
    {
        T GetSecret<T>(string vault, string name);
        bool SecretExists(string vault, string name);
        System.Collections.Generic.IEnumerable<Variable> ImportSecrets();
        /// <summary>
        /// Argument order differs from GetSecret: name comes first and vault last.
        /// </summary>
        bool SetSecret(string name, string value, string vault);
        bool SetSecret(string name, PSCredential value, string vault);
        System.Collections.Generic.IEnumerable<string> GetVaults();
        T RunImpersonated<T>(Variable credential, System.Func<T> func);
        void RegisterDefaultVaults();
        void DeleteSecret(string vault, string name);
        string DecryptString(string cipherText);
        string EncryptString(string plainText);
    }
}
