using System.Collections.Generic;
using UniversalDashboard.Utilities;

namespace UniversalDashboard.Models
{
    /// <summary>
    /// An endpoint an app registers: its id, the variables captured for it, the session and page
    /// it belongs to, and how long it takes to run.
    /// </summary>
    public abstract class AbstractEndpoint
    {
        public abstract bool HasCallback { get; }

        public string Name { get; set; }

        public Dictionary<string, object> Variables { get; set; } = new Dictionary<string, object>();

        public bool Websocket { get; set; }

        public int ScriptOffset { get; set; }

        /// <summary>
        /// Empty for an endpoint that every session shares.
        /// </summary>
        public string SessionId { get; set; }

        public string PageId { get; set; }

        public long DashboardId { get; set; }

        /// <summary>
        /// The JSON of a static endpoint's result, computed once when it is registered.
        /// </summary>
        public string StaticValue { get; set; }

        public string[] Role { get; set; }

        /// <summary>
        /// Variables captured on registration besides those the script names.
        /// </summary>
        public IEnumerable<string> PostProcessVariables { get; } = new List<string>();

        /// <summary>
        /// Ids of the endpoints registered while this one ran.
        /// </summary>
        public List<string> Children { get; } = new List<string>();

        public string File { get; set; }

        public Stack<EndpointStackFrame> StackTrace { get; set; } = new Stack<EndpointStackFrame>();

        public double AverageExecutionTime { get; set; }

        public MovingAverage MovingAverage { get; } = new MovingAverage(10);
    }
}
