/*
 * Data-contract record of one connection to an event hub, naming the user, the remote address and
 * computer, the hub, the local computer and the connection id, along with connect and disconnect
 * times.
 */
using System;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    public class EventHubConnection : IModel
    {
        [DataMember(Order = 1)]
        public long Id { get; set; }

        [DataMember(Order = 2)]
        public string UserName { get; set; }

        [DataMember(Order = 3)]
        public string RemoteIpAddress { get; set; }

        [DataMember(Order = 4)]
        public string RemoteComputer { get; set; }

        [DataMember(Order = 5)]
        public string EventHub { get; set; }

        [DataMember(Order = 6)]
        public string Computer { get; set; }

        [DataMember(Order = 7)]
        public DateTime Connected { get; set; }

        /// <summary>
        /// Nullable, so null marks a connection with no disconnect time recorded; Connected is
        /// non-nullable and reads DateTime.MinValue if never set.
        /// </summary>
        [DataMember(Order = 8)]
        public DateTime? Disconnected { get; set; }

        [DataMember(Order = 9)]
        public string ConnectionId { get; set; }
    }
}
