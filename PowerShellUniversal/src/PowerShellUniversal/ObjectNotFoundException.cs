/*
 * Exception with the fixed message "Object not found."; its only constructor takes no arguments.
 */
using System;

namespace PowerShellUniversal
{
    public class ObjectNotFoundException : Exception
    {
        public ObjectNotFoundException() : base("Object not found.")
        {
        }
    }
}
