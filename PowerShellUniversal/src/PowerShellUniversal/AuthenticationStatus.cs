/*
 * Holds three default authentication scheme names and an enabled flag, with no logic of its own.
 */
namespace PowerShellUniversal
{
    public class AuthenticationStatus
    {
        public string DefaultScheme { get; set; }
        public string DefaultChallengeScheme { get; set; }
        public string DefaultSigninScheme { get; set; }
        public bool Enabled { get; set; }
    }
}
