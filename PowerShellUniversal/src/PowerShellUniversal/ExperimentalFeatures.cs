/*
 * Flags for opt-in features; enabling both gives CSharpLang | JobRunId = 3.
 */
using System;

namespace PowerShellUniversal
{
    [Flags]
    public enum ExperimentalFeatures
    {
        None = 0,
        CSharpLang = 1,
        JobRunId = 2
    }
}
