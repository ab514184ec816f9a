namespace Security
{
    /// <summary>
    /// What an authentication script returns, as an object or a hashtable with these properties.
    /// </summary>
    public class AuthenticationResult
    {
        public bool Success { get; set; }

        /// <summary>
        /// Shown to the user who tried to sign in.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Logged by the server only.
        /// </summary>
        public string InternalErrorMessage { get; set; }

        public string UserName { get; set; }

        public Claim[] Claims { get; set; }
    }
}
