/*
 * Marker attribute with no members. Without an AttributeUsage, it may be placed on any target,
 * once per target.
 */
using System;

namespace PowerShellUniversal
{
    public class DocumentationAttribute : Attribute
    {

    }
}
