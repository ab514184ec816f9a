/*
 * Starts a log export for an identity with the given parameters and returns nothing.
 */
namespace PowerShellUniversal
{
    public interface ILogExportService
    {
        void StartExport(Identity identity, LogExportParameters parameters);
    }
}
