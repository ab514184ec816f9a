/*
 * Role-based access checks: each method takes the caller's role names and answers whether an
 * access type is allowed, overall, per object type or per resource, or which access is allowed.
 */
using System.Collections.Generic;
using PowerShellUniversal;

namespace UniversalAutomation.Common
{
    public interface IAccessControlService
    {
        bool IsAccessible(IEnumerable<string> roles, AccessControlType accessControlType);
        /// <summary>
        /// Most specific overload: checks a single resource, given by id, of the given object type.
        /// </summary>
        bool IsAccessible(IEnumerable<string> roles, string resourceId, AccessControlType accessControlType, AccessControlObjectType objectType);
        bool IsAccessible(IEnumerable<string> roles, AccessControlType accessControlType, AccessControlObjectType objectType);
        /// <summary>
        /// The IModel constraint limits filtering to stored model items.
        /// </summary>
        IEnumerable<T> Filter<T>(IEnumerable<string> roles, IEnumerable<T> items) where T : IModel;
        bool IsAdminConsoleAccessible(IEnumerable<string> roles);
        AccessControlType AllowedAccess(IEnumerable<string> roles, AccessControlObjectType accessControlObjectType);
        bool IsDefaultRole(IEnumerable<string> roles);
    }
}
