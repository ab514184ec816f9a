using System;
using System.Threading.Tasks;
using PowerShellUniversal;
using ProtoBuf.Grpc.Server;

namespace StandInServer
{
    /// <summary>
    /// modules [environment] [--module-path folder]…: runs module discovery for the environment and
    /// prints the modules the agent reports.
    /// </summary>
    public static class ModulesCommand
    {
        public static int Run(ServerState state, Arguments arguments)
        {
            state.Environment.Environment.Name = arguments.Positional.Count > 0 ? arguments.Positional[0] : state.Environment.Environment.Name;
            state.Environment.Environment.PSModulePath.AddRange(arguments.GetAll("--module-path"));

            using var agent = new AgentProcess(state);
            agent.Services.AddCodeFirst<IPublicModuleService>(new ModuleService(state));
            agent.Start($"[UniversalHost.AgentService]::StartModuleDiscovery('{state.Environment.Environment.Name}', {{port}})");
            if (!agent.WaitForExit(TimeSpan.FromMinutes(2)))
            {
                throw new TimeoutException("Module discovery did not end.");
            }

            return 0;
        }

        private class ModuleService : IPublicModuleService
        {
            private readonly ServerState _state;

            public ModuleService(ServerState state)
            {
                _state = state;
            }

            public ValueTask SetModules(Modules modules)
            {
                _state.Print($"environment: {modules.Environment}");
                foreach (var module in modules.InstalledModules ?? new())
                {
                    _state.Print($"module {module.Name} {module.Version}{(module.Extension ? " extension" : string.Empty)}");
                    foreach (var command in module.Commands)
                    {
                        _state.Print($"  command {command.Name} category={command.Category} display={command.DisplayName} description={command.Description}");
                    }
                }

                return default;
            }
        }
    }
}
