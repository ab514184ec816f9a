/*
 * Starts module discovery for one named environment. It opens a gRPC channel to the local
 * Universal server, creates client proxies over it, looks up the environment and hands it to
 * ModuleLoadService. Any failure during loading is logged back through the server instead of being
 * thrown.
 */
using System;
using PowerShellUniversal;
using ProtoBuf.Grpc.Client;
using Grpc.Core;

namespace UniversalAutomation.Host
{
    public class ModuleEntryPoint
    {
        public void Start(string environment, int universalPort)
        {
            // Hooked before any proxy or service types are used, so assembly lookups during
            // loading go through the custom resolver.
            AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolver.OnAssemblyResolve;

            // A limit of -1 lifts gRPC's message size caps in both directions, so a large module
            // list can be sent in one message.
            var channel = new Channel($"localhost:{universalPort}", ChannelCredentials.Insecure, new ChannelOption[] {
                new ChannelOption("grpc.max_receive_message_length", -1),
                new ChannelOption("grpc.max_send_message_length", -1)
            });
                
            var universalClient = channel.CreateGrpcService<IClient>();
            var moduleService = channel.CreateGrpcService<IModuleService>();
            
            var service = new ModuleLoadService( universalClient, moduleService );
            var executionEnvironment = universalClient.GetEnvironmentByName(environment).ToResult();

            try
            {
                service.LoadModules(executionEnvironment);

            }
            catch(Exception ex)
            {
                universalClient.Log(new AgentLogMessage()
                {
                    Level = AgentLogLevel.Information, 
                    Message = $"Error ({executionEnvironment.Name}) - {ex.Message}",
                    Scope = "System",
                    Feature = "ModuleDiscovery",
                    Resource = executionEnvironment.Name
                });
            }
        }
    }
}
