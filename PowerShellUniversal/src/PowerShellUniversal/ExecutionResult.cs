/*
 * Holds string output in Data, its ExecutionResultType and an extended error message.
 */
using System;

namespace PowerShellUniversal
{
    public class ExecutionResult
    {
        public string Data { get; set; }

        public ExecutionResultType Type { get; set; }

        public string ExtendedErrorMessage { get; set; }
    }
}
