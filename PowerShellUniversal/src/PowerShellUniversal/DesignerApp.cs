/*
 * Holds designer components in a list that starts empty, plus a page layout that stays null until
 * it is assigned.
 */
using System.Collections.Generic;

namespace PowerShellUniversal
{
    public class DesignerApp
    {
        public List<DesignerComponent> Components = new List<DesignerComponent>();
        public DesignerPageLayout Layouts;
    }
}
