using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PowerShellUniversal;
using ProtoBuf.Grpc.Server;

namespace StandInServer
{
    /// <summary>
    /// app &lt;app.ps1&gt; [--asset file]… [--register id=script]… [--endpoint id[=json body]]…
    /// [--content script]… [--role r]… [--user name] [--diagnostics]: starts the app, opens one
    /// session, prints the app, its title and where its assets are, registers each endpoint the
    /// server sends for the session, and runs each endpoint or content script in that session.
    /// </summary>
    public static class AppCommand
    {
        public static int Run(ServerState state, Arguments arguments)
        {
            var script = arguments.File(0);
            state.Environment.StartupScript = script;
            var roles = arguments.GetAll("--role").ToList();
            var user = arguments.Get("--user");
            var principal = user == null ? null : new Security.ClaimsPrincipal { Identity = new Security.ClaimsIdentity { Name = user } };

            using var agent = new AgentProcess(state) { WorkingDirectory = Path.GetDirectoryName(script) };
            agent.Services.AddCodeFirst<IDashboardClient>(new DashboardClient(state));
            agent.Start("[UniversalHost.AgentService]::StartDashboard({port}, {pid}, {port})");
            var app = agent.Connect<IDashboardServer>();

            app.StartupInfo(new DashboardStartup { Environment = state.Environment, DashboardId = 1, DashboardName = Path.GetFileNameWithoutExtension(script) }).ToResult();
            app.StartDashboard().ToResult();
            var startupError = app.GetStartupError().ToResult().Value;
            if (!string.IsNullOrEmpty(startupError))
            {
                state.Print("startup error detail: " + startupError.Trim());
            }

            var sessionId = Guid.NewGuid().ToString();
            const string pageId = "home";
            state.Print($"session exists: {app.SessionExists(sessionId).ToResult().Value}");
            state.Print("app: " + app.GetDashboard(new DashboardInfo { SessionId = sessionId, PageId = pageId, Roles = roles, ClaimsPrincipal = principal }).ToResult().Value);
            state.Print($"session exists: {app.SessionExists(sessionId).ToResult().Value}");
            state.Print("title: " + app.GetTitle().ToResult()?.Value);

            foreach (var asset in arguments.GetAll("--asset"))
            {
                state.Print($"asset {asset}: {app.FindAsset(asset).ToResult().Value}");
            }

            foreach (var register in arguments.GetAll("--register"))
            {
                var id = register.Split('=')[0];
                app.RegisterEndpoint(new RegisterEndpoint { EndpointId = id, SessionId = sessionId, PageId = pageId, Content = register.Substring(id.Length + 1) }).ToResult();
            }

            foreach (var endpoint in arguments.GetAll("--endpoint"))
            {
                var id = endpoint.Split('=')[0];
                var request = new DashboardExecuteEndpointRequest { EndpointId = id, SessionId = sessionId, PageId = pageId, Roles = roles, ClaimsPrincipal = principal };
                if (endpoint.Contains('='))
                {
                    request.Variables.Add(new KeyValue { Key = "body", Value = endpoint.Substring(id.Length + 1) });
                }

                Print(state, "endpoint " + id, app.ExecuteEndpoint(request).ToResult());
            }

            foreach (var content in arguments.GetAll("--content"))
            {
                var request = new DashboardExecuteEndpointRequest { Content = content, SessionId = sessionId, PageId = pageId, Roles = roles, ClaimsPrincipal = principal };
                Print(state, "content", app.ExecuteEndpoint(request).ToResult());
            }

            if (arguments.Has("--diagnostics"))
            {
                var diagnostics = app.GetDiagnostics().ToResult();
                state.Print($"memory: {diagnostics.Memory}");
                foreach (var endpoint in diagnostics.Endpoints)
                {
                    state.Print($"app endpoint {endpoint.Id}: {endpoint.AverageExecutionTime} ms");
                }

                foreach (var session in diagnostics.Sessions)
                {
                    state.Print($"session {session.Id} user={session.UserName} pages={string.Join(",", session.Pages)} endpoints={string.Join(",", session.Endpoints.Select(m => m.Id))}");
                }
            }

            if (arguments.Has("--runspaces"))
            {
                ChildProcessCommands.Print(state, app);
            }

            return 0;
        }

        private static void Print(ServerState state, string name, DashboardExecuteEndpointResponse response)
        {
            state.Print($"{name}: {response.Type} {response.Data}");
            foreach (var error in response.NonTerminatingErrors)
            {
                state.Print($"{name} error: {error}");
            }

            if (!string.IsNullOrEmpty(response.ExtendedErrorMessage))
            {
                state.Print($"{name} failed: {response.ExtendedErrorMessage}");
            }
        }

        /// <summary>
        /// The calls an app agent makes to the server.
        /// </summary>
        public class DashboardClient : IDashboardClient
        {
            private readonly ServerState _state;

            public DashboardClient(ServerState state)
            {
                _state = state;
            }

            /// <summary>
            /// Prints the message and passes it no further, whereas the server this stands in for
            /// forwards it to the session's browser. SendWebsocketWithResult below likewise answers
            /// with an empty string rather than with anything a browser sends back.
            /// </summary>
            public ValueTask SendWebsocket(DashboardWebsocketMessage message)
            {
                _state.Print($"websocket {message.MessageType}: {message.Data}");
                return default;
            }

            public ValueTask<StringRequest> SendWebsocketWithResult(DashboardWebsocketMessage message)
            {
                _state.Print($"websocket {message.MessageType}: {message.Data}");
                return new ValueTask<StringRequest>(new StringRequest(string.Empty));
            }

            public ValueTask SetAgentInfo(AgentInformation agentInformation)
            {
                _state.AgentStarted?.Invoke(agentInformation);
                return default;
            }

            public ValueTask StartupError(StringRequest message) => Print("startup error: " + message.Value);

            public ValueTask LogError(StringRequest logMessage) => Print("log Error App: " + logMessage.Value);

            public ValueTask LogInfo(StringRequest logMessage) => Print("log Information App: " + logMessage.Value);

            public ValueTask LogWarning(StringRequest logMessage) => Print("log Warning App: " + logMessage.Value);

            public ValueTask StartupComplete() => Print("startup complete");

            public ValueTask SessionTimedOut(SessionTimedOut sessionTimedOut) => Print("session timed out: " + sessionTimedOut.ClaimsPrincipal?.Identity?.Name);

            private ValueTask Print(string line)
            {
                _state.Print(line);
                return default;
            }
        }
    }
}
