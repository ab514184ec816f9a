/*
 * Plain holder pairing a Method string with a DefaultSettings flag.
 */
namespace PowerShellUniversal
{
    public class AuthenticationInfo
    {
        public string Method { get; set; }

        public bool DefaultSettings { get; set; }
    }
}
