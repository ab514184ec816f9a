/*
 * Plain classes for code completion: a request holding content and a cursor position, and an item
 * typed by CompletionResultType.
 */
using System.Management.Automation;

namespace PowerShellUniversal
{
    public class CompletionItem
    {
        public string Label { get;set;}
        public string Text { get;set;}
        public string Help { get;set;}
        public CompletionResultType Type { get;set;}
    }
    public class CompletionRequest
    {
        public string Content { get; set; }
        public int CursorPosition { get;set;}
    }
}
