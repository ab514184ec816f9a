/*
 * Carries an HTTP-style request as plain data: the method, body, URL, caller identity and roles,
 * plus a map of named string parameters.
 */
using System.Collections.Generic;

namespace PowerShellUniversal
{
    public class RemoteCommandRequest
    {
        /// <summary>
        /// Starts as an empty dictionary so callers can add entries right away; Roles has no such
        /// default and stays null until it is set.
        /// </summary>
        public Dictionary<string, string> Parameters { get; set; } = new Dictionary<string, string>();
        
        public string Method { get; set; }
        public string Body { get; set; }
        public string Identity { get; set; }
        public string Url { get; set; }
        
        public IEnumerable<string> Roles { get; set; }
    }
}
