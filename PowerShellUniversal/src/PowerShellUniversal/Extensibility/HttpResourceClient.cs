using System.Net.Http;
using System.Threading.Tasks;
using Flurl;
using Flurl.Http;
using Flurl.Http.Content;

namespace PowerShellUniversal.Extensibility
{
    internal class HttpResourceClient : IResourceClient
    {
        private readonly string _appToken;
        private readonly string _computerName;
        private readonly bool _useDefaultCredentials;
        
        public HttpResourceClient(string appToken, string computerName, bool useDefaultCredentials)
        {
            _appToken = appToken;
            _computerName = computerName;
            _useDefaultCredentials = useDefaultCredentials;
        }

        public async ValueTask<T> CreateAsync<T>(T resource) where T : IModel
        {
            // POSTs the resource to the type's collection path and returns the server's reply
            // deserialized as T.
            return await _computerName
                    .AppendPathSegments("api", "v1", typeof(T).Name)
                    .MaybeWithOAuthBearerToken(_appToken, _useDefaultCredentials)
                    .PostJsonAsync(resource)
                    .ReceiveJson<T>();
        }

        public async ValueTask DeleteAsync<T>(long id) where T : IModel
        {
            await _computerName
                    .AppendPathSegments("api", "v1", typeof(T).Name, id.ToString())
                    .MaybeWithOAuthBearerToken(_appToken, _useDefaultCredentials)
                    .DeleteAsync();
        }

        public async ValueTask<T> GetAsync<T>(long id) where T : IModel
        {
            return await _computerName
                    .AppendPathSegments("api", "v1", typeof(T).Name, id.ToString())
                    .MaybeWithOAuthBearerToken(_appToken, _useDefaultCredentials)
                    .GetAsync()
                    .ReceiveJson<T>();
        }

        /// <summary>
        /// Deserializes a JSON array and returns it as the sequence; an empty array gives an empty
        /// sequence.
        /// </summary>
        public async ValueTask<System.Collections.Generic.IEnumerable<T>> GetAsync<T>() where T : IModel
        {
            return await _computerName
                    .AppendPathSegments("api", "v1", typeof(T).Name)
                    .MaybeWithOAuthBearerToken(_appToken, _useDefaultCredentials)
                    .GetAsync()
                    .ReceiveJson<T[]>();
        }

        public async ValueTask<T> UpdateAsync<T>(T resource) where T : IModel
        {
            // Sends the same POST to the collection path that CreateAsync uses and returns the
            // reply as T.
            return await _computerName
                    .AppendPathSegments("api", "v1", typeof(T).Name)
                    .MaybeWithOAuthBearerToken(_appToken, _useDefaultCredentials)
                    .PostJsonAsync(resource)
                    .ReceiveJson<T>();
        }
    }
}
