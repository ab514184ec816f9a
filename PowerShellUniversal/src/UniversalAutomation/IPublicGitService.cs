/*
 * Service contract exposing git status text, a page of commits and the uncommitted changes.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Microsoft.AspNetCore.Authorization;
using PowerShellUniversal;

namespace UniversalAutomation
{
    [ServiceContract]
    public interface IPublicGitService
    {
        /// <summary>
        /// Both lists are comma-separated: a caller in the Administrator or Operator role,
        /// authenticated by Bearer or Basic, is allowed.
        /// </summary>
        [AuthorizeAttribute(Roles = "Administrator,Operator", AuthenticationSchemes = "Bearer,Basic")]
        string GetStatus();

        [AuthorizeAttribute(Roles = "Administrator,Operator", AuthenticationSchemes = "Bearer,Basic")]
        DataPage<GitCommit> GetCommits(GitCommitPage page);

        [AuthorizeAttribute(Roles = "Administrator,Operator", AuthenticationSchemes = "Bearer,Basic")]
        IEnumerable<GitChange> GetUncommittedChanges();
    }

}
