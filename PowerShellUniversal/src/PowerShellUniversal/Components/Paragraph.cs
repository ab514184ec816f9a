/*
 * Paragraph component that inherits every Text attribute and reports its Type as Paragraph.
 */
using System.Xml.Serialization;

namespace PowerShellUniversal.Components
{
    public class Paragraph : Text
    {
        public override string Type => "Paragraph";
    }
}
