/*
 * Flag values that say which operations an access rule grants, plus the kinds of object a rule can
 * apply to.
 */
using System;

namespace PowerShellUniversal
{
    [Flags]
    public enum AccessControlType
    {
        None = 0,
        View = 1,
        Edit = 2,
        Create = 4,
        Delete = 8,
        Execute = 16,
        PowerManagement = 32,
        Schedule = 64,
        Debug = 128,
        /// <summary>
        /// All equals 127 and covers every flag from View to Schedule; Debug (128) is not part of
        /// it.
        /// </summary>
        All = View | Edit | Create | Delete | Execute | PowerManagement | Schedule
    }
    public enum AccessControlObjectType
    {
        Script,
        Page,
        App
    }
}
