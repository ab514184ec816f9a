/*
 * Carries create, read, update and delete calls for IModel records over an IClient, sending one
 * ResourceRequest per call. Each request names the record kind by the type's short name, so Script
 * becomes "Script", and sends records as JSON in Body. Replies arrive as JSON in Value, and
 * Json.NET turns them back into a T or a sequence of T.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PowerShellUniversal
{
    public class GrpcResourceClient : IResourceClient
    {
        private readonly IClient _client;

        public GrpcResourceClient(IClient client)
        {
            _client = client;
        }

        public async ValueTask<T> CreateAsync<T>(T resource) where T : IModel
        {
            // typeof(T).Name drops the namespace, so two types with the same short name send the
            // same ResourceType.
            var response = await _client.ResourceRequest(new ResourceRequest { Body = JsonConvert.SerializeObject(resource), ResourceType = typeof(T).Name, RequestType = RequestType.Create });
            return JsonConvert.DeserializeObject<T>(response.Value);
        }

        public async ValueTask DeleteAsync<T>(long id) where T : IModel
        {
            // The reply is awaited but never read, so nothing reaches the caller.
            await _client.ResourceRequest(new ResourceRequest { Id = id, ResourceType = typeof(T).Name, RequestType = RequestType.Delete });
        }

        public async ValueTask<T> GetAsync<T>(long id) where T : IModel
        {
            var response = await _client.ResourceRequest(new ResourceRequest { Id = id, ResourceType = typeof(T).Name, RequestType = RequestType.Get });
            return JsonConvert.DeserializeObject<T>(response.Value);
        }

        public async ValueTask<IEnumerable<T>> GetAsync<T>() where T : IModel
        {
            // The same request as GetAsync(id) except that no Id is set; the reply is parsed as a
            // sequence.
            var response = await _client.ResourceRequest(new ResourceRequest { ResourceType = typeof(T).Name, RequestType = RequestType.Get });
            return JsonConvert.DeserializeObject<IEnumerable<T>>(response.Value);
        }

        public async ValueTask<T> UpdateAsync<T>(T resource) where T : IModel
        {
            var response = await _client.ResourceRequest(new ResourceRequest { Body = JsonConvert.SerializeObject(resource), ResourceType = typeof(T).Name, RequestType = RequestType.Update });
            return JsonConvert.DeserializeObject<T>(response.Value);
        }
    }
}
