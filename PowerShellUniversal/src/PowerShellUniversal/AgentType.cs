/*
 * Kinds of agent; Terminal is the only member and has the value 0.
 */
namespace PowerShellUniversal
{
    public enum AgentType
    {
        Terminal
    }
}
