using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// Response from the execute script method.
    /// </summary>
    [DataContract]
    public class ExecuteScriptResponse
    {
        /// <summary>
        /// When false, errors were encountered.
        /// </summary>
        [DataMember(Order = 1)] public bool Success { get; set; }
        /// <summary>
        /// Error message when <see cref="ExecuteScriptResponse.Success"/> is false.
        /// </summary>
        [DataMember(Order = 2)] public string Error { get; set; }
        /// <summary>
        /// Output/Logs associated with a run
        /// </summary>
        [DataMember(Order = 3)] public List<JobOutputResponse> ScriptOutput { get; set; } = new List<JobOutputResponse>();
        /// <summary>
        /// The job was canceled. Typically there isn't a Sucess state here.
        /// </summary>
        [DataMember(Order = 4)] public bool Canceled { get; set; }
    }
}
