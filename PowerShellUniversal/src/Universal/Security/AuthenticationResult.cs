namespace Universal.Security
{
    /// <summary>
    /// Outcome of an authentication call to the security process.
    /// </summary>
    public class AuthenticationResult
    {
    }
}
