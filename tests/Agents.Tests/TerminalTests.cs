/*
 * Checks the terminal command over standard input and TerminalService directly. Typed commands
 * share one runspace, errors come back prefixed with [ERROR], exit leaves state intact, and
 * TerminalServiceImpl refuses commands before its environment arrives.
 */
using System.IO;
using PowerShellUniversal;
using PowerShellUniversal.Host;
using PowerShellUniversal.Host.Terminal;
using StandInServer;
using Xunit;

namespace Agents.Tests
{
    public class TerminalTests
    {
        [Fact]
        public void TypedCommandsShareOneRunspace()
        {
            // $x set on the first line is read on the second, proving the lines share one
            // runspace.
            var output = StandIn.Run(new StringReader("$x = 21\n$x * 2\nGet-Item /no/such/item\n"), "terminal");

            Assert.Contains("> $x * 2\n42\n", output.Replace("\r\n", "\n"));
            Assert.Contains("[ERROR] Cannot find path '/no/such/item'", output);
        }

        private static TerminalService CreateService()
        {
            return new TerminalService(new EnvironmentConfig { Environment = new ExecutionEnvironment("default") }, new ServerState(new StringWriter()).CreateClient());
        }

        [Fact]
        public void ExitAnswersNothingAndLeavesTheRunspaceUsable()
        {
            using var service = CreateService();
            service.ExecuteCommandAsync("$y = 5").Wait();

            Assert.Equal(string.Empty, service.ExecuteCommandAsync("exit").Result);
            // $y survives exit, so exit answers nothing without closing the runspace.
            Assert.Equal("5", service.ExecuteCommandAsync("$y").Result.Trim());
        }

        [Fact]
        public void ParseErrorAnswersAnError()
        {
            using var service = CreateService();

            Assert.StartsWith("[ERROR] ", service.ExecuteCommandAsync("1 +").Result);
        }

        [Fact]
        public void CommandBeforeTheEnvironmentArrivesIsNotRun()
        {
            // A service with no environment must answer that it is not ready instead of running
            // the command.
            var response = new TerminalServiceImpl().ExecuteCommandAsync(new TerminalCommandRequest { Command = "1" }).ToResult();

            Assert.Equal("Terminal not ready.", response.Response);
        }
    }
}
