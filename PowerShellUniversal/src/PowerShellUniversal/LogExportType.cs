/*
 * Formats a log export can take: text, JSON or CSV.
 */
namespace PowerShellUniversal
{
    public enum LogExportType
    {
        Text, 
        Json, 
        Csv
    }
}
