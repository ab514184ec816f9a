/*
 * Data-contract model of an event hub with a name, description, roles in Role and an Authenticated
 * flag, tagged with SerializerHint names under "New-PSUEventHub".
 */
using System.Runtime.Serialization;
using System.Management.Automation;

namespace PowerShellUniversal
{
    [DataContract]
    [SerializerHint("New-PSUEventHub")]
    public class EventHub : IModel
    {
        [DataMember(Order = 1)]
        public long Id { get; set; }

        [DataMember(Order = 2)]
        [SerializerHint("Name")]
        public string Name { get; set; }

        [DataMember(Order = 3)]
        [SerializerHint("Description")]
        public string Description { get; set; }

        /// <summary>
        /// An array here, where EndpointDocumentation keeps its roles in a List&lt;string&gt;; it
        /// is null until set.
        /// </summary>
        [DataMember(Order = 4)]
        [SerializerHint("Role")]
        public string[] Role { get; set; }

        [DataMember(Order = 5)]
        [SerializerHint("Authenticated", typeof(SwitchParameter))]
        public bool Authenticated { get; set; }
    }
}
