/*
 * Service contract for git sync control: forcing a sync, and an editing session that is started,
 * queried, canceled or completed with a commit.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using PowerShellUniversal;

namespace UniversalAutomation
{
    [ServiceContract]
    public interface IPublicGitSyncService
    {
        /// <summary>
        /// Every member carries the same rule: Administrator or Operator role, authenticated by
        /// Bearer or Basic.
        /// </summary>
        [AuthorizeAttribute(Roles = "Administrator,Operator", AuthenticationSchemes = "Bearer,Basic")]
        Task ForceSync();

        [AuthorizeAttribute(Roles = "Administrator,Operator", AuthenticationSchemes = "Bearer,Basic")]
        BoolRequest IsEditing();

        [AuthorizeAttribute(Roles = "Administrator,Operator", AuthenticationSchemes = "Bearer,Basic")]
        GitStatus StartEditing();

        [AuthorizeAttribute(Roles = "Administrator,Operator", AuthenticationSchemes = "Bearer,Basic")]
        Task CancelEditing(GitCommit gitCommit);

        /// <summary>
        /// CompleteEditing is synchronous, while CancelEditing returns a Task.
        /// </summary>
        [AuthorizeAttribute(Roles = "Administrator,Operator", AuthenticationSchemes = "Bearer,Basic")]
        void CompleteEditing(GitCommit commit);
    }
}
