/*
 * Resolves a specifier string to zero or more Variables.
 */
using System.Collections.Generic;
using PowerShellUniversal;

namespace UniversalAutomation
{
    public interface IVariableResolver
    {
        IEnumerable<Variable> GetVariables(string specifier);
    }
}
