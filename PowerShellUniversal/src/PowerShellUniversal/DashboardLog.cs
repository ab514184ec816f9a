/*
 * Stored model that pairs a numeric Id with one block of log text.
 */
namespace PowerShellUniversal
{
    public class DashboardLog : IModel
    {
        public long Id { get; set; }
        public string Log { get; set; }
    }
}
