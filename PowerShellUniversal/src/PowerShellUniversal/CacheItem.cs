/*
 * Data contract for a cache entry whose key, value and three expiration settings are all strings.
 * Any time or span format is left to the code reading them.
 */
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    public class CacheItem
    {
        [DataMember(Order = 1)]
        public string Key { get;set;}
        [DataMember(Order = 2)]
        public string Value {get;set;}
        [DataMember(Order = 3)]
        public string AbsoluteExpiration { get; set; }
        [DataMember(Order = 4)]
        public string AbsoluteExpirationRelativeToNow { get; set; }
        [DataMember(Order = 5)]
        public string SlidingExpiration { get;set; }
    }
}
