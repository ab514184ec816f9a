using System;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using PowerShellUniversal;

namespace UniversalAutomation.Host
{
    /// <summary>
    /// Builds the session state every runspace of an agent starts from: the environment's modules,
    /// module path and startup scripts, and the variables the server hands down.
    /// </summary>
    public static class EnvironmentConfigService
    {
        /// <summary>
        /// Receives a line for each step, when a caller wants them reported.
        /// </summary>
        public static Action<string> LogAction { get; set; }

        public static InitialSessionState CreateSessionState(EnvironmentConfig environmentConfig)
        {
            var sessionState = InitialSessionState.CreateDefault();
            var environment = environmentConfig.Environment ?? new ExecutionEnvironment();

            if (environment.PSModulePath?.Any() == true)
            {
                var psModulePath = string.Join(Path.PathSeparator.ToString(), environment.PSModulePath) + Path.PathSeparator + System.Environment.GetEnvironmentVariable("PSModulePath");
                sessionState.EnvironmentVariables.Add(new SessionStateVariableEntry("PSModulePath", psModulePath, string.Empty));
            }

            if (environment.Modules?.Any() == true)
            {
                LogAction?.Invoke($"Importing modules: {string.Join(", ", environment.Modules)}");
                sessionState.ImportPSModule(environment.Modules.ToArray());
            }

            foreach (var script in environment.StartupScript ?? Array.Empty<string>())
            {
                LogAction?.Invoke($"Adding startup script: {script}");
                sessionState.StartupScripts.Add(script);
            }

            foreach (var variable in environmentConfig.Variables ?? Array.Empty<Variable>())
            {
                sessionState.Variables.Add(new SessionStateVariableEntry(variable.Name, GetValue(variable), variable.Description));
            }

            return sessionState;
        }

        /// <summary>
        /// A variable with a user name is a credential; any other holds its value as CLIXML, or as
        /// plain text when it isn't.
        /// </summary>
        private static object GetValue(Variable variable)
        {
            if (!string.IsNullOrEmpty(variable.UserName))
            {
                return new PSCredential(variable.UserName, (variable.Password ?? string.Empty).ToSecureString());
            }

            try
            {
                return PSSerializer.Deserialize(variable.Value);
            }
            catch
            {
                return variable.Value;
            }
        }
    }
}
