/*
 * Creates a code-first gRPC proxy for IClient on localhost at the given port, over an insecure
 * channel whose send and receive limits of -1 remove the message size caps, after sending gRPC
 * logging to the console.
 */
using Grpc.Core;

namespace PowerShellUniversal
{
    public class GrpcUniversalClient
    {
        public static IClient GetClient(int port) {
            Grpc.Core.GrpcEnvironment.SetLogger(new Grpc.Core.Logging.ConsoleLogger());
            return ProtoBuf.Grpc.Client.GrpcClientFactory.CreateGrpcService<IClient>(
                new Grpc.Core.Channel($"localhost:{port}", ChannelCredentials.Insecure, new[] {
                    new ChannelOption(ChannelOptions.MaxReceiveMessageLength, -1),
                    new ChannelOption(ChannelOptions.MaxSendMessageLength, -1)
                }));
        }
    }
}
