// Stand-in for protobuf-net.Grpc.Native, which no registry here serves. It hosts a code-first
// service contract on a Grpc.Core server: protobuf-net.Grpc's ServerBinder finds the contract's
// methods and their marshallers, and each one is added to a Grpc.Core ServerServiceDefinition.
using Grpc.Core;
using ProtoBuf.Grpc.Configuration;

namespace ProtoBuf.Grpc.Server
{
    public static class ServiceDefinitionCollectionExtensions
    {
        /// <summary>
        /// Adds every operation of TService, served by the given instance; returns how many were added.
        /// </summary>
        public static int AddCodeFirst<TService>(this global::Grpc.Core.Server.ServiceDefinitionCollection services, TService service) where TService : class
        {
            var builder = ServerServiceDefinition.CreateBuilder();
            var count = new DefinitionBinder().Bind<TService>(builder, null, service);
            services.Add(builder.Build());
            return count;
        }

        private sealed class DefinitionBinder : ServerBinder
        {
            protected override bool TryBind<TService, TRequest, TResponse>(ServiceBindContext bindContext, Method<TRequest, TResponse> method, MethodStub<TService> stub)
            {
                if (method.Type != MethodType.Unary)
                {
                    return false;
                }

                ((ServerServiceDefinition.Builder)bindContext.State).AddMethod(method, stub.CreateDelegate<UnaryServerMethod<TRequest, TResponse>>());
                return true;
            }
        }
    }
}
