/*
 * Sign-in methods that authentication can use, numbered from Form (0) to Basic (7).
 */
namespace PowerShellUniversal
{
    public enum AuthenticationMethodType
    {
        Form,
        Windows,
        Certificate,
        OpenIDConnect,
        WSFederation,
        Saml2,
        Desktop,
        Basic
    }
}
