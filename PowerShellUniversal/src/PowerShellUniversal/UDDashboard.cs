/*
 * Dashboard model holding a title, a theme and a content script kept as text; Theme carries no
 * SerializerHint, unlike Title and Content.
 */
using System.Management.Automation;

namespace PowerShellUniversal
{
    [SerializerHint("New-UDDashboard", null)]
    public class UDDashboard : IModel
    {
        public long Id { get; set; }

        [SerializerHint("Title", null)]
        public string Title { get; set; }

        public UDTheme Theme { get; set; }
        [SerializerHint("Content", typeof(ScriptBlock))]
        public string Content { get; set; }
    }
}
