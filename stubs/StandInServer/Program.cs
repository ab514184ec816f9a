// Stand-in for the server that starts agents, serves IClient and the callback contracts, and loads
// plugins. That server is not part of this code; this console program does its part for one job
// per command, so each job can be started and watched from a shell.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace StandInServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                return Run(args, Console.Out, Console.In);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }

        public static int Run(string[] args, TextWriter output, TextReader input)
        {
            var state = new ServerState(output);
            var arguments = new Arguments(args.Skip(1));
            if (arguments.Has("--plugin"))
            {
                var plugins = PluginHost.Load(Path.GetFullPath(arguments.Get("--plugin")));
                PluginHost.Register(state, plugins, PluginHost.BuildServices(state, plugins, null, arguments.Get("--config")));
            }

            switch (args.FirstOrDefault())
            {
                case "api":
                    return ApiCommand.Run(state, arguments);
                case "authenticate":
                    return SecurityCommands.Authenticate(state, arguments);
                case "authorize":
                    return SecurityCommands.Authorize(state, arguments);
                case "terminal":
                    return TerminalCommand.Run(state, arguments, input);
                case "modules":
                    return ModulesCommand.Run(state, arguments);
                case "job":
                    return JobCommand.Run(state, arguments, input);
                case "app":
                    return AppCommand.Run(state, arguments);
                case "plugin":
                    return PluginHost.Run(state, arguments);
                default:
                    output.WriteLine("Commands: api, authenticate, authorize, terminal, modules, job, app, plugin");
                    return 2;
            }
        }
    }

    /// <summary>
    /// A command's arguments: positional values, --options with a value or as a flag, and
    /// name=value pairs.
    /// </summary>
    public class Arguments
    {
        private static readonly string[] Flags = { "--runspaces", "--verbose", "--debug", "--discard-pipeline", "--diagnostics" };
        private readonly List<KeyValuePair<string, string>> _options = new List<KeyValuePair<string, string>>();

        public Arguments(IEnumerable<string> args)
        {
            var queue = new Queue<string>(args);
            while (queue.Count > 0)
            {
                var arg = queue.Dequeue();
                if (arg.StartsWith("--"))
                {
                    _options.Add(new KeyValuePair<string, string>(arg, Flags.Contains(arg) || queue.Count == 0 ? null : queue.Dequeue()));
                }
                else if (arg.Contains('='))
                {
                    Pairs.Add(new KeyValuePair<string, string>(arg.Substring(0, arg.IndexOf('=')), arg.Substring(arg.IndexOf('=') + 1)));
                }
                else
                {
                    Positional.Add(arg);
                }
            }
        }

        public List<string> Positional { get; } = new List<string>();

        public List<KeyValuePair<string, string>> Pairs { get; } = new List<KeyValuePair<string, string>>();

        public bool Has(string option) => _options.Any(m => m.Key == option);

        public string Get(string option, string defaultValue = null) => _options.LastOrDefault(m => m.Key == option).Value ?? defaultValue;

        public IEnumerable<string> GetAll(string option) => _options.Where(m => m.Key == option).Select(m => m.Value);

        public string File(int index)
        {
            if (Positional.Count <= index)
            {
                throw new ArgumentException("A file argument is missing.");
            }

            return Path.GetFullPath(Positional[index]);
        }
    }
}
