namespace Universal.Security
{
    /// <summary>
    /// The user an authorization call is made for.
    /// </summary>
    public class ClaimsPrincipal
    {
    }
}
