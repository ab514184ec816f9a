/*
 * Converts between a dashboard page and designer components: Deserialize builds a DesignerApp for
 * a page, and Serialize turns a list of components into a string.
 */
using System.Collections.Generic;

namespace PowerShellUniversal
{
    public interface IAppSerializer
    {
        DesignerApp Deserialize(long dashboardId, string sessionId, string pageId, DashboardPage page);
        string Serialize(List<DesignerComponent> components);
    }
}
