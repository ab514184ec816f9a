/*
 * Issues an AppToken for an identity; overloads take roles as params without expiry, or an array
 * or a single role with an explicit expiration.
 */
using System;
using PowerShellUniversal;

namespace UniversalAutomation.Common.Interfaces
{
    public interface IJwtGenerator
    {
        AppToken Generate(Identity identity, params string[] roles);
        AppToken Generate(Identity identity, string[] roles, DateTime expiration);
        AppToken Generate(Identity identity, string role, DateTime expiration);
    }
}
