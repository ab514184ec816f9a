namespace Universal.Security
{
    /// <summary>
    /// Outcome of an authorization call to the security process.
    /// </summary>
    public class AuthorizationResult
    {
    }
}
