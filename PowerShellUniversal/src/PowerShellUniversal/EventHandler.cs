/*
 * Plain holder pairing an Id string with a Content string; it carries no data-contract attributes.
 */
using System;

namespace PowerShellUniversal
{
    public class EventHandler
    {
        public string Id { get; set; }

        public string Content { get; set; }
    }
}
