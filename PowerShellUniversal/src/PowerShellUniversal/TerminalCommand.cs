using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// Command run in a terminal
    /// </summary>
    [DataContract]
    public class TerminalCommand
    {
        /// <summary>
        /// Terminal
        /// </summary>
        [DataMember(Order = 1)]
        public TerminalInstance Terminal { get; set; }
        /// <summary>
        /// Command
        /// </summary>
        [DataMember(Order = 2)]
        public string Command { get; set; }
    }
}
