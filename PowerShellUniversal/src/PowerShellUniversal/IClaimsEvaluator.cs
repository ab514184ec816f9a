/*
 * Evaluates a principal against the current request and returns the resulting ClaimsPrincipal
 * asynchronously; caching is off and userInfo is null unless the caller passes them.
 */
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace PowerShellUniversal
{
    public interface IClaimsEvaluator
    {
        Task<ClaimsPrincipal> EvaluateAsync(ClaimsPrincipal principal, HttpContext httpContext, bool cache = false, string userInfo = null);
    }
}
