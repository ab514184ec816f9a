/*
 * Lists the PowerShell modules visible to an environment and reports them to the server.
 * LoadModules fetches the environment's config, builds a runspace from it and runs Get-Module
 * -ListAvailable, with up to three attempts. It then turns each result into a Module, collects
 * tagged commands for extension modules, and sends the whole list through SetModules. Listing and
 * command parsing share the same open runspace, which is disposed when LoadModules returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Management.Automation.Runspaces;
using System.Management.Automation;
using PowerShellUniversal;
using System.Threading;

namespace UniversalAutomation.Host
{
    public class ModuleLoadService : IModuleLoadService
    {
        private readonly IClient _universalClient;
        private readonly IPublicModuleService _publicModuleService;
        /// <summary>
        /// Both dependencies come from the caller; ModuleEntryPoint passes proxies built on one
        /// gRPC channel.
        /// </summary>
        public ModuleLoadService(IClient universalClient, IPublicModuleService moduleService)
        {
            _universalClient = universalClient;
            _publicModuleService = moduleService;
        }

        public void LoadModules(ExecutionEnvironment environment)
        {
            var environmentConfig = _universalClient.GetEnvironmentConfig(environment).ToResult();
            // The session state comes from the environment's configuration, so modules are listed
            // as that environment would see them.
            var sessionState = EnvironmentConfigService.CreateSessionState(environmentConfig);
            using var runspace = RunspaceFactory.CreateRunspace(sessionState);
            runspace.Open();
            IEnumerable<PSModuleInfo> modules = null;

            // Up to three attempts are made. A successful Invoke reaches the break, while a
            // CmdletInvocationException is logged, followed by a one-second wait and a retry. Any
            // other exception leaves the method. If all three attempts fail, modules stays empty
            // and an empty list is still sent.
            for (var i = 0; i < 3; i++)
            {
                // Reset on each attempt so that, after three failures, the code below sees an
                // empty sequence.
                modules = Array.Empty<PSModuleInfo>();

                try
                {
                    using (var ps = PowerShell.Create())
                    {
                        ps.Runspace = runspace;
                        ps.AddCommand("Get-Module").AddParameter("ListAvailable");
                        modules = ps.Invoke<PSModuleInfo>();

                        // Records the process PSModulePath at trace level for each successful
                        // listing.
                        _universalClient.Log(new AgentLogMessage()
                        {
                            Level = AgentLogLevel.Trace,
                            Scope = "System",
                            Feature = "ModuleDiscovery",
                            Message = $"PSModulePath ({environment.Name}) - " + System.Environment.GetEnvironmentVariable("PSModulePath"),
                            Resource = environment.Name
                        });

                        // Non-terminating errors do not throw, so they are logged one by one and
                        // the listing still counts as a success.
                        if (ps.HadErrors)
                        {
                            foreach (var error in ps.Streams.Error)
                            {
                                _universalClient.Log(new AgentLogMessage()
                                {
                                    Level = AgentLogLevel.Error,
                                    Message = $"Error ({environment}) - {error}",
                                    Scope = "System",
                                    Feature = "ModuleDiscovery",
                                    Resource = environment.Name
                                });
                            }
                        }

                        break;
                    }
                }
                catch(CmdletInvocationException invocationException)
                {
                    _universalClient.Log(new AgentLogMessage()
                    {
                        Level = AgentLogLevel.Error,
                        Scope = "System",
                        Feature = "ModuleDiscovery",
                        Message = "Exception looking up modules. Retrying. $" + invocationException.Message,
                        Resource = environment.Name
                    });
                    // Fixed one-second pause between retries, blocking the calling thread.
                    Thread.Sleep(1000);
                }
            }

          

            var installedModules = new List<Module>();
            if (modules == null)
                return;

            foreach (var psModule in modules)
            {
                // Built from name, version and path; whether a repeat listing is skipped depends
                // on Module's equality.
                var psuModule = new Module(psModule.Name, psModule.Version.ToString(), psModule.Path);
                if (!installedModules.Contains(psuModule))
                {
                    psuModule.Description = psModule.Description;
                    // An extension is a module tagged PowerShellUniversal in any letter case, or
                    // one named Universal.
                    psuModule.Extension = psModule.Tags.Any(m => m.EqualsIgnoreCase("PowerShellUniversal")) || psModule.Name.EqualsIgnoreCase("Universal");

                    var commands = new List<ExtensionCommand>();

                    // Parse commands
                    if (psuModule.Extension)
                    {
                        // Runs in the environment's runspace, like the listing above.
                        using (var ps = PowerShell.Create())
                        {
                            ps.Runspace = runspace;
                            // Keeps only functions whose script block carries a Category
                            // attribute, so category below is never null. DisplayName and
                            // Description are optional and may stay null.
                            ps.AddScript("param($ModuleName) Get-Command -Module $ModuleName -CommandType Function | Where-Object { ($_.Scriptblock.Attributes | Where-Object { $_ -is [System.ComponentModel.CategoryAttribute] }).Count -gt 0 }").AddParameter("ModuleName", psModule.Name);

                            foreach (var command in ps.Invoke<FunctionInfo>())
                            {
                                var category = command.ScriptBlock.Attributes.FirstOrDefault(m => m is CategoryAttribute) as CategoryAttribute;
                                var displayName = command.ScriptBlock.Attributes.FirstOrDefault(m => m is DisplayNameAttribute) as DisplayNameAttribute;
                                var description = command.ScriptBlock.Attributes.FirstOrDefault(m => m is DescriptionAttribute) as DescriptionAttribute;

                                var extensionCommand = new ExtensionCommand()
                                {
                                    Name = command.Name,
                                    Module = command.ModuleName,
                                    Category = category.Category,
                                    DisplayName = displayName?.DisplayName,
                                    Description = description?.Description
                                };

                                commands.Add(extensionCommand);
                            }

                            // Non-extension modules never get Commands assigned here.
                            psuModule.Commands = commands;
                        }
                    }

                    // A second equality check before adding, so each equal module is stored once.
                    if (!installedModules.Any(m => m.Equals(psuModule)))
                    {
                        installedModules.Add(psuModule);
                    }
                }
            }

            var modulesRequest = new Modules()
            {
                Environment = environment.Name,
                InstalledModules = installedModules
            };

            // Sends the complete list for this environment in one call.
            _publicModuleService.SetModules(modulesRequest).ToResult();
        }

    }
}
