/*
 * Operation a request asks for: get, create, update or delete.
 */
namespace PowerShellUniversal
{
    public enum RequestType
    {
        Get, 
        Create, 
        Update, 
        Delete
    }
}
