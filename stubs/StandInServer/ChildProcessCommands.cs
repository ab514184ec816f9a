using System.Linq;
using PowerShellUniversal;

namespace StandInServer
{
    /// <summary>
    /// --runspaces: prints what every agent reports about itself, its runspaces and loaded
    /// assemblies, then resets its runspace pool and prints the runspaces left.
    /// </summary>
    public static class ChildProcessCommands
    {
        public static void Print(ServerState state, IChildProcess agent)
        {
            foreach (var runspace in agent.GetRunspaces().ToResult())
            {
                state.Print($"runspace {runspace.Id}: {runspace.State} {runspace.Availability}");
            }

            foreach (var assembly in agent.GetAssemblies().ToResult())
            {
                state.Print($"assembly {assembly.Name} {assembly.Version}");
            }

            agent.ResetRunspacePool().ToResult();
            state.Print($"runspaces after reset: {agent.GetRunspaces().ToResult().Count(m => m.State == "Opened")} open");
        }
    }
}
