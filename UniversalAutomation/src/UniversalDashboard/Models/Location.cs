namespace UniversalDashboard.Models
{
    /// <summary>
    /// The address of the page a request came from, as the browser describes it.
    /// </summary>
    public class Location
    {
        public string Href { get; set; }

        public string Origin { get; set; }

        public string Protocol { get; set; }

        public string Host { get; set; }

        public string Hostname { get; set; }

        public string Port { get; set; }

        public string Pathname { get; set; }

        public string Search { get; set; }

        public string Hash { get; set; }
    }
}
