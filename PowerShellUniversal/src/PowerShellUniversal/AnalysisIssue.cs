/*
 * One analysis finding with a message, position, severity and extent. Suggestions starts as an
 * empty list, so callers can add to it without a null check.
 */
using System.Collections.Generic;

namespace PowerShellUniversal
{
    public class AnalysisIssue
    {
        public string Message { get; set; }
        public int Line { get; set; }
        public int Column { get; set; }
        public string Severity { get; set; }
        public ScriptExtent Extent { get; set; }
        public List<AnalysisSuggestion> Suggestions { get; set; } = new List<AnalysisSuggestion>();
    }
}
