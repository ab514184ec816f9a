/*
 * Chooses how an outgoing request authenticates: Windows default credentials, a bearer app token,
 * or, with neither, a plain UA header.
 */
using System.Net.Http;
using Flurl;
using Flurl.Http;

namespace PowerShellUniversal.Extensibility
{
    internal static class FlurlRequestExtensions
    {
        public static IFlurlRequest MaybeWithOAuthBearerToken(this Url flurlUrl, string appToken, bool useDefaultCredentials)
        {
            // Default credentials take precedence, so any app token is ignored; each call builds a
            // new HttpClient whose handler sends the current user's credentials.
            if(useDefaultCredentials)
            {
                var flurlClient = new FlurlClient(new HttpClient(new HttpClientHandler() { UseDefaultCredentials = true }));
                return flurlUrl.WithClient(flurlClient);
            }

            // A null or empty token adds a header named UA with the value UA instead of an
            // Authorization header.
            if(string.IsNullOrEmpty(appToken))
            {
                return flurlUrl.WithHeader("UA", "UA");
            }

            return flurlUrl.WithOAuthBearerToken(appToken);
        }
    }
}
