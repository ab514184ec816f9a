/*
 * Data contract for a name-value tag with a Static flag. It holds a Computer reference while
 * Computer.Tags lists tags, so the two can form a cycle.
 */
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    public class ComputerTag : IModel
    {
        [DataMember(Order = 0)]
        public long Id { get; set; }

        [DataMember(Order = 1)]
        public string Name { get; set; }

        [DataMember(Order = 2)]
        public string Value { get; set; }

        [DataMember(Order = 3)]
        public bool Static { get; set; }

        [DataMember(Order = 4)]
        public Computer Computer { get; set; }
    }
}
