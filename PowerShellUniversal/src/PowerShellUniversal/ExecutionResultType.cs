/*
 * Outcomes of executing a request: success, endpoint not found, terminating error or not
 * authorized.
 */
namespace PowerShellUniversal
{
    public enum ExecutionResultType
    {
        Success,
        EndpointNotFound,
        TerminatingError,
        NotAuthorized
    }
}
