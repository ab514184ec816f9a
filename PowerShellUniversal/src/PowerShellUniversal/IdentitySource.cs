/*
 * Where an identity originates: Git, the API or a dashboard.
 */
namespace PowerShellUniversal
{
    public enum IdentitySource
    {
        Git,
        Api, 
        Dashboard
    }
}
