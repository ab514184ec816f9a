/*
 * Pushes the named properties Scope, Feature and Resource onto Serilog's ambient log context. Each
 * returned IDisposable removes its property when disposed, so callers wrap work in using, and an
 * inner push overrides an outer one until it is released.
 */
using Serilog.Context;
using System;

namespace PowerShellUniversal
{
    public static class LogContext
    {
        public const string ConfigurationFeature = "Configuration";
        public const string AppFeature = "App";
        public const string ApiFeature = "Api";
        public const string AutomationFeature = "Automation";
        public const string SecurityFeature = "Security";
        public const string ModuleDiscovery = "ModuleDiscovery";
        public const string UserScopeStr = "User";
        public const string SystemScopeStr = "System";

        /// <summary>
        /// The call is fully qualified because inside this class the bare name LogContext means
        /// this class, not Serilog's.
        /// </summary>
        public static IDisposable UserScope() => Serilog.Context.LogContext.PushProperty("Scope", UserScopeStr);
        public static IDisposable SystemScope() => Serilog.Context.LogContext.PushProperty("Scope", SystemScopeStr);

        public static IDisposable Feature(string name) => Serilog.Context.LogContext.PushProperty("Feature", name);

        public static IDisposable Resource(string name) => Serilog.Context.LogContext.PushProperty("Resource", name);
    }
}
