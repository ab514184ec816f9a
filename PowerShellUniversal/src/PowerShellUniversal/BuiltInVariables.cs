/*
 * Being const, the value is copied into callers at compile time, so rebuild them after changing
 * it.
 */
namespace PowerShellUniversal
{
    public class BuiltInVariables
    {
        public const string Database = "PSU_Database";
    }
}
