/*
 * Marker attribute for properties, with no members of its own.
 */
using System;

namespace PowerShellUniversal
{
    [AttributeUsage(AttributeTargets.Property)]
    public class SerializerIgnoreAttribute : Attribute
    {
        
    }
}
