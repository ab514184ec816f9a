/*
 * Holds the state for one execution: uploaded files, variables, headers, cookies and query values,
 * plus the user, roles, page and session ids, body content and a claims principal. The constructor
 * creates the four dictionaries and the Hashtable, so these start empty rather than null; Roles
 * and the string members stay null until assigned.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PowerShellUniversal
{
    public class ExecutionContext
    {
        public ExecutionContext()
        {
            Variables = new Dictionary<string, object>();
            Headers = new Dictionary<string, string>();
            Cookies = new Dictionary<string, string>();
            Files = new Dictionary<string, Upload>();
            // Query is the only collection that ignores case, using an invariant-culture comparer:
            // Query["ID"] finds a key stored as "id", while Headers["Content-Type"] misses
            // "content-type" under the default Dictionary comparer.
            Query = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
        }

        public Dictionary<string, Upload> Files { get; set; }

        public Dictionary<string, object> Variables { get; set; }

        public Dictionary<string, string> Headers { get; set; }

        public Dictionary<string, string> Cookies { get; set; }

        public Hashtable Query { get; set; }

        public string User { get; set; }

        public string PageId { get; set; }

        public string SessionId { get; set; }

        public string[] Roles { get; set; }

        public string Content { get; set; }

        public bool ScheduledEndpoint { get; set; }

        public Security.ClaimsPrincipal ClaimsPrincipal { get; set; }
    }
}
