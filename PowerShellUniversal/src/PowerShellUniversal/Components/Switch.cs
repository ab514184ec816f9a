/*
 * Describes a switch component bound to one Variable, which is written as a nested element; Type
 * is always "Switch".
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace PowerShellUniversal.Components
{
    public class Switch : PageComponent
    {
        public Variable Variable { get; set; }
        public override string Type
        {
            get
            {
                return "Switch";
            }
        }
    }
}
