/*
 * Fetches records of type T through an IClient without async, naming the type by typeof(T).Name
 * and parsing the ToResult value as a JSON sequence. Unlike GetAsync, it places no IModel
 * constraint on T.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PowerShellUniversal
{
    public static class IClientExtensions
    {
        public static IEnumerable<T> Get<T>(this IClient client)
        {
            return JsonConvert.DeserializeObject<IEnumerable<T>>(client.ResourceRequest(new ResourceRequest { RequestType = RequestType.Get, ResourceType = typeof(T).Name }).ToResult());
        }
    }
}
