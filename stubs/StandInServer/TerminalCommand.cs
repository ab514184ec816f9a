using System.Threading;
using PowerShellUniversal;

namespace StandInServer
{
    /// <summary>
    /// terminal [--environment name]: sends each line of input to the terminal agent as a command
    /// and prints what it answers, until the input ends or a line is exit.
    /// </summary>
    public static class TerminalCommand
    {
        private const string NotReady = "Terminal not ready.";

        public static int Run(ServerState state, Arguments arguments, System.IO.TextReader input)
        {
            state.Environment.Environment.Name = arguments.Get("--environment", state.Environment.Environment.Name);

            using var agent = new AgentProcess(state);
            agent.Start("[UniversalHost.AgentService]::StartTerminal(1, {pid}, {port})");
            var terminal = agent.Connect<ITerminalServiceGrpc>();
            terminal.SetEnvironment(state.Environment).ToResult();

            string command;
            while ((command = input.ReadLine()) != null)
            {
                var request = new TerminalCommandRequest { Command = command };
                var response = terminal.ExecuteCommandAsync(request).ToResult();
                while (response.Response == NotReady)
                {
                    Thread.Sleep(100);
                    response = terminal.ExecuteCommandAsync(request).ToResult();
                }

                state.Print("> " + command);
                state.Print(response.Response.Replace("\r\n", "\n").TrimEnd());
                if (command.Trim() == "exit")
                {
                    break;
                }
            }

            return 0;
        }
    }
}
