/*
 * Reports whether format-on-save is enabled and whether the analyzer is installed, and formats
 * text into a returned string.
 */
namespace PowerShellUniversal
{
    public interface IScriptAnalyzerService
    {
        bool IsFormatOnSaveEnabled();

        bool IsInstalled();

        string Format(string text);
    }
}
