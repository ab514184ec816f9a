using PowerShellUniversal;

namespace StandInServer
{
    /// <summary>
    /// Prints what every agent reports about itself: its runspaces and loaded assemblies.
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
        }
    }
}
