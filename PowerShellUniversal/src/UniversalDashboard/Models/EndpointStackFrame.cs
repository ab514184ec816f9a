namespace UniversalDashboard.Models
{
    /// <summary>
    /// One endpoint in the chain of endpoints that registered another, with the line it starts on.
    /// </summary>
    public class EndpointStackFrame
    {
        public string EndpointId { get; set; }

        public int Line { get; set; }
    }
}
