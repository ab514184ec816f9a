/*
 * Describes one designer component by its type name, a parameter dictionary that starts empty, and
 * untyped props.
 */
using System.Collections.Generic;

namespace PowerShellUniversal
{
    public class DesignerComponent
    {
        public string Type { get; set; }
        public Dictionary<string, object> Parameters { get; set; } = new Dictionary<string, object>();
        public object Props { get; set; }
    }
}
