using System.Linq;
using System.Threading;
using PowerShellUniversal;

namespace StandInServer
{
    /// <summary>
    /// api &lt;script.ps1&gt; [--url /path/:id] [--path /path/42] [--method GET] [--body text]
    /// [--content-type application/json] [name=value …] [--runspaces]
    /// </summary>
    public static class ApiCommand
    {
        public static int Run(ServerState state, Arguments arguments)
        {
            var endpoint = new Endpoint
            {
                Id = 1,
                FullPath = arguments.File(0),
                Url = arguments.Get("--url", "/" + System.IO.Path.GetFileNameWithoutExtension(arguments.Positional[0])),
                Method = new[] { arguments.Get("--method", "GET") }
            };
            var path = arguments.Get("--path", endpoint.Url);

            using var agent = new AgentProcess(state);
            agent.Start("[UniversalHost.AgentService]::StartApi({port}, {pid}, {port})");
            var api = agent.Connect<IApiProxy>();

            var error = api.SetEnvironment(state.Environment).ToResult()?.Value;
            if (!string.IsNullOrEmpty(error))
            {
                state.Print("environment error: " + error);
            }

            api.AddEndpointAsync(endpoint).ToResult();

            var request = new ApiRequest
            {
                Id = endpoint.Id,
                Url = path,
                Method = endpoint.Method[0],
                ContentType = arguments.Get("--content-type", "application/json")
            };

            var segments = path.Split('/', System.StringSplitOptions.RemoveEmptyEntries);
            foreach (var part in endpoint.GetParts().Select((part, index) => (part, index)).Where(m => m.part.IsVariable && m.index < segments.Length))
            {
                request.Parameters.Add(new KeyValue { Key = part.part.Value, Value = segments[part.index] });
            }

            foreach (var pair in arguments.Pairs)
            {
                request.Parameters.Add(new KeyValue { Key = pair.Key, Value = pair.Value });
            }

            if (arguments.Has("--body"))
            {
                request.Variables.Add(new KeyValue { Key = "Body", Value = arguments.Get("--body") });
            }

            var response = api.ExecuteAsync(request, CancellationToken.None).ToResult();
            state.Print($"status: {response.StatusCode}");
            state.Print($"content-type: {response.ContentType}");
            state.Print("body: " + response.Body);

            if (arguments.Has("--runspaces"))
            {
                ChildProcessCommands.Print(state, api);
            }

            return 0;
        }
    }
}
