using System.Linq;
using System.Runtime.Serialization;

namespace PowerShellUniversal
 {
     /// <summary>
     /// Event from a websocket client to send data to
     /// </summary>
     [DataContract]
    public class WebsocketEvent
    {
        /// <summary>
        /// Group to of client(s) to send the event to.
        /// </summary>
        [DataMember(Order = 1)]
        public string Group { get; set; }
        /// <summary>
        /// Data to send to the client
        /// </summary>
        [DataMember(Order = 2)]
        public string Data { get; set; }
        /// <summary>
        /// The connection id.
        /// </summary>
        [DataMember(Order = 3)]
        public string ConnectionId { get; set; }
    }
 }
