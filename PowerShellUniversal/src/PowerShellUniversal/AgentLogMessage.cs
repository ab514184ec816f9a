/*
 * Data-contract log entry carrying a message with its AgentLogLevel, source, feature, resource and
 * scope, a Persist flag, and an optional list of KeyValue properties.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    public class AgentLogMessage : IModel
    {
        [DataMember(Order = 1)]
        public long Id { get; set; }

        [DataMember(Order = 2)]
        public string Message { get; set; }

        [DataMember(Order = 3)]
        public AgentLogLevel Level { get; set; }

        [DataMember(Order = 4)]
        public string Source { get; set; }

        [DataMember(Order = 5)]
        public bool Persist { get; set; }

        /// <summary>
        /// Filled with the current UTC time when the object is constructed, so callers need not set
        /// it; a value read back from serialized data takes its place.
        /// </summary>
        [DataMember(Order = 6)]
        public DateTime TimeStamp { get; set; } = DateTime.UtcNow;

        [DataMember(Order = 7)]
        public string Feature { get; set; }

        [DataMember(Order = 8)]
        public string Resource { get; set; }

        [DataMember(Order = 9)]
        public string Scope { get; set; }

        [DataMember(Order = 10)]
        public List<KeyValue> Properties { get; set; }
    }
}
