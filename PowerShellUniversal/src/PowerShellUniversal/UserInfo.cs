/*
 * Plain carrier of a user's details: mode, username, roles, whether the role is built in, the git
 * sync flags and the access control setting for scripts.
 */
using System.Collections.Generic;

namespace PowerShellUniversal
{
    public class UserInfo
    {
        public string Mode { get; set; }

        public string Username { get; set; }

        public bool OneWayGitSync { get; set; }

        public bool ManualGitMode { get; set; }

        public IEnumerable<string> Roles { get; set; }

        public bool BuiltInRole { get; set; }

        public UserAccessControls AccessControls { get; set; }
    }

    public class UserAccessControls
    {
        public AccessControlType Scripts { get; set; }
    }
}
