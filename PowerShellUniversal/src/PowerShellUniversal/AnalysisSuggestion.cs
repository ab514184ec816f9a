/*
 * Two position records. ScriptExtent gives a start and end line, column and offset plus the file
 * and text. AnalysisSuggestion pairs text and a description with a start and end line and column.
 */
namespace PowerShellUniversal
{
    public class ScriptExtent
    {
        public int EndColumnNumber { get; set; }
        public int EndLineNumber { get; set; }
        public int EndOffset { get; set; }
        public string File { get; set; }
        public int StartColumnNumber { get; set; }
        public int StartLineNumber { get; set; }
        public int StartOffset { get; set; }
        public string Text { get; set; }
    }

    public class AnalysisSuggestion
    {
        public string Text { get; set; }
        public string Description { get; set; }
        public int StartLineNumber { get; set; }
        public int StartColumnNumber { get; set; }
        public int EndLineNumber { get; set; }
        public int EndColumnNumber { get; set; }
    }
}
