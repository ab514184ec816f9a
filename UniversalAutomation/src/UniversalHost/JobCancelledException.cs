/*
 * Exception type with no members of its own, distinguished only by its type.
 */
using System;

namespace UniversalHost
{
    public class JobCancelledException : Exception
    {
    }
}
