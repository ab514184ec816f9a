using System;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Threading;
using System.Threading.Tasks;
using PowerShellUniversal;
using ProtoBuf.Grpc.Server;

namespace StandInServer
{
    /// <summary>
    /// job &lt;script.ps1&gt; [name=value …] [--module m --command c] [--verbose] [--debug]
    /// [--discard-pipeline] [--cancel-after seconds]: runs a job, prints what it writes as it
    /// arrives, answers what it reads from standard input, then prints its result.
    /// </summary>
    public static class JobCommand
    {
        public static int Run(ServerState state, Arguments arguments, TextReader input)
        {
            var request = new ExecuteScriptRequest
            {
                Command = arguments.Has("--command") ? arguments.Get("--command") : arguments.File(0),
                Module = arguments.Get("--module"),
                Verbose = arguments.Has("--verbose"),
                Debug = arguments.Has("--debug"),
                DiscardPipeline = arguments.Has("--discard-pipeline"),
                ErrorAction = (int)ActionPreference.Continue,
                Environment = state.Environment
            };
            request.Parameters.AddRange(arguments.Pairs.Select(m => new JobParameterRequest { Name = m.Key, Value = m.Value }));

            using var agent = new AgentProcess(state);
            agent.Services.AddCodeFirst<IJobAgent>(new JobAgent(state, input));
            agent.Start("[UniversalHost.AgentService]::StartJob({port}, {pid}, $false, {port})");
            var job = agent.Connect<IJobServer>();

            if (arguments.Has("--cancel-after"))
            {
                _ = Task.Delay(TimeSpan.FromSeconds(double.Parse(arguments.Get("--cancel-after")))).ContinueWith(task => job.CancelJob().AsTask());
            }

            var response = job.ExecuteScript(request).ToResult();
            state.Print($"success: {response.Success}");
            state.Print($"error: {response.Error}");
            state.Print($"canceled: {response.Canceled}");
            foreach (var output in response.ScriptOutput)
            {
                state.Print($"output {output.Type}: {PSSerializer.Deserialize(output.Data)}");
            }

            foreach (var table in state.Resources.GetTables().Keys.ToList())
            {
                state.Print($"held {table.Name}: {state.Resources.Handle(RequestType.Get, table.Name, 0, null)}");
            }

            if (arguments.Has("--runspaces"))
            {
                ChildProcessCommands.Print(state, job);
            }

            job.ShutdownServer().ToResult();
            return 0;
        }

        /// <summary>
        /// The calls a job agent makes while its script runs.
        /// </summary>
        private class JobAgent : AgentCallbacks, IJobAgent
        {
            private readonly ServerState _state;
            private readonly TextReader _input;

            public JobAgent(ServerState state, TextReader input) : base(state)
            {
                _state = state;
                _input = input;
            }

            public ValueTask WriteError(JobError jobError)
            {
                _state.Print($"error: {jobError.Message}");
                return default;
            }

            public ValueTask Write(JobWriteHost writeHost)
            {
                _state.Print($"write {writeHost.Type}: {writeHost.Message}");
                return default;
            }

            public ValueTask ReportProgress(JobProgress progress)
            {
                _state.Print($"progress {progress.Activity}: {progress.StatusDescription} {progress.PercentComplete}%");
                return default;
            }

            public ValueTask<JobFeedbackResponse> RequestFeedback(JobFeedbackRequest request)
            {
                _state.Print($"feedback{(request.Secure ? " (secure)" : string.Empty)}: {request.Message}");
                var line = _input.ReadLine();
                return new ValueTask<JobFeedbackResponse>(new JobFeedbackResponse { Response = line, Cancel = line == null });
            }
        }
    }
}
