using System.IO;
using System.Linq;
using PowerShellUniversal;

namespace StandInServer
{
    /// <summary>
    /// authenticate &lt;authentication.ps1&gt; &lt;user&gt; &lt;password&gt; [--header k=v] [--cookie k=v] [--runspaces]
    /// authorize &lt;claims.json&gt; &lt;role&gt;=&lt;script.ps1&gt; … [--userinfo json] [--runspaces]
    /// </summary>
    public static class SecurityCommands
    {
        public static int Authenticate(ServerState state, Arguments arguments)
        {
            var request = new AuthenticateRequest
            {
                Script = File.ReadAllText(arguments.File(0)),
                UserName = arguments.Positional[1],
                Password = arguments.Positional[2]
            };
            request.Headers.AddRange(arguments.GetAll("--header").Select(ToKeyValue));
            request.Cookies.AddRange(arguments.GetAll("--cookie").Select(ToKeyValue));

            using var agent = Start(state, out var security);
            var response = security.AuthenticateAsync(request).ToResult();
            state.Print($"success: {response.Success}");
            state.Print($"user: {response.UserName}");
            state.Print($"claims: {response.Claims}");
            state.Print($"error: {response.ErrorMessage}");
            state.Print($"internal error: {response.InternalErrorMessage}");
            if (arguments.Has("--runspaces"))
            {
                ChildProcessCommands.Print(state, security);
            }

            return 0;
        }

        public static int Authorize(ServerState state, Arguments arguments)
        {
            var request = new AuthorizationRequest
            {
                ClaimsPrincipal = File.ReadAllText(arguments.File(0)),
                UserInfo = arguments.Get("--userinfo")
            };
            request.Scripts.AddRange(arguments.Pairs.Select(m => new AuthorizationScript { Name = m.Key, Script = File.ReadAllText(m.Value) }));

            using var agent = Start(state, out var security);
            var response = security.AuthorizeAsync(request).ToResult();
            state.Print($"valid roles: {string.Join(", ", response.ValidRoles)}");
            state.Print($"internal error: {response.InternalErrorMessage?.Trim()}");
            if (arguments.Has("--runspaces"))
            {
                ChildProcessCommands.Print(state, security);
            }

            return 0;
        }

        private static AgentProcess Start(ServerState state, out ISecurityService security)
        {
            var agent = new AgentProcess(state);
            agent.Start("[UniversalHost.AgentService]::StartSecurity({port}, {pid}, {port})");
            security = agent.Connect<ISecurityService>();
            security.SetEnvironment(state.Environment).ToResult();
            return agent;
        }

        private static KeyValue ToKeyValue(string pair)
        {
            var index = pair.IndexOf('=');
            return new KeyValue { Key = pair.Substring(0, index), Value = pair.Substring(index + 1) };
        }
    }
}
