/*
 * Contract for git settings on one HTTP route, using Bearer or Basic authentication. GET is
 * allowed for Administrator or Operator, while POST and DELETE are allowed for Administrator only.
 */
using Microsoft.AspNetCore.Authorization;
using System.ComponentModel;
using System.ServiceModel;

namespace PowerShellUniversal
{
    [ServiceContract()]
    public interface IGitSettingsService
    {

        [Authorize(Roles = "Administrator,Operator", AuthenticationSchemes = "Bearer,Basic")]
        [HttpServiceMethod("GET", "/api/v2/git/settings")]
        GitSettings GetSettings();

        [Authorize(Roles = "Administrator", AuthenticationSchemes = "Bearer,Basic")]
        [HttpServiceMethod("POST", "/api/v2/git/settings")]
        GitSettings SetSettings(GitSettings settings);

        [Authorize(Roles = "Administrator", AuthenticationSchemes = "Bearer,Basic")]
        [HttpServiceMethod("DELETE", "/api/v2/git/settings")]
        void RemoveSettings();

        /// <summary>
        /// Has no route or Authorize attribute, unlike the other three members, and is hidden from
        /// browsing by Browsable(false).
        /// </summary>
        [Browsable(false)]
        GitSettings GetSettingsInternal();
    }
}
