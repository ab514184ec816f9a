/*
 * Outcome of a request, with Success as 0 and the default.
 */
namespace PowerShellUniversal
{
    public enum ResponseType
    {
        Success, 
        NotFound, 
        NotAuthorized, 
        BadRequest,
        InternalServerError
    }
}
