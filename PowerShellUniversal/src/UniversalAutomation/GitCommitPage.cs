/*
 * Defines two plain serializable shapes: a skip/take page request whose Take defaults to ten
 * items, and a success flag with error text.
 */
using System.Runtime.Serialization;

namespace UniversalAutomation
{
    [DataContract]
    public class GitCommitPage
    {
        [DataMember(Order = 1)]
        public int Skip { get; set; }

        [DataMember(Order = 2)]
        public int Take { get; set; } = 10;
    }

    public class ConfigurationResult
    {
        public bool Success { get; set; }

        public string Error { get; set; }
    }
}
