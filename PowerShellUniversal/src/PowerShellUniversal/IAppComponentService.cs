/*
 * Service for app components: it generates proxy functions for extension commands, lists a
 * component's parameters, creates components by name, and parses scripts into designer components.
 */
using System.Collections.Generic;

namespace PowerShellUniversal
{
    public interface IAppComponentService
    {
        void GenerateProxyFunction(ExtensionCommand command);
        IEnumerable<ComponentParameter> GetParameters(string name);
        object CreateComponent(long dashboardId, string sessionId, string pageId, string name, Dictionary<string, object> properties);
        List<DesignerComponent> DeserializeComponents(long dashboardId, string sessionId, string pageId, string script);
    }
}
