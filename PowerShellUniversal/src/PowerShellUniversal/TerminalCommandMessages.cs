/*
 * A one-string request and reply pair: a terminal command goes in Command, and its text result
 * comes back in Response.
 */
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    public class TerminalCommandRequest
    {
        [DataMember(Order = 1)]
        public string Command { get; set; }
    }

    [DataContract]
    public class TerminalCommandResponse
    {
        [DataMember(Order = 1)]
        public string Response { get; set; }
    }
}
