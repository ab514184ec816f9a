/*
 * Provides the static entry point for the terminal host: Start creates a TerminalServiceImpl,
 * keeps it in the public static field and starts it with the instance id, parent process id and
 * port it was given. The static constructor runs before any member is used and hooks assembly
 * resolution, so dependencies the runtime cannot find are loaded by simple name from this
 * assembly's own folder.
 */
using System;
using System.IO;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Net.Http;
using Grpc.Core;
using Grpc.Core.Logging;
using PowerShellUniversal;
using Serilog;
using System.Reflection;
using UniversalAutomation.Host;

namespace PowerShellUniversal.Host
{
    public static class TerminalEntryPoint
    {
        public static TerminalServiceImpl service;

        static TerminalEntryPoint()
        {
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
        }

        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            // A full name such as "Foo, Culture=neutral" is cut at the first comma and probed as
            // Foo.dll next to this assembly.
            var name = args.Name.Split(',')[0];

            try
            {
                var assemblyPath = Path.Combine(Path.GetDirectoryName(typeof(TerminalEntryPoint).Assembly.Location),
                    name + ".dll");
                if (File.Exists(assemblyPath))
                {
                    return Assembly.LoadFrom(assemblyPath);
                }

                return null;
            }
            catch (Exception)
            {
            }

            // Returning null tells the runtime this handler did not resolve the assembly; load
            // errors end here too.
            return null;
        }

        public static void Start(long instanceId, int parentProcessId, int universalPort)
        {
            try
            {
                service = new TerminalServiceImpl();
                service.Start(instanceId, parentProcessId, universalPort);
            }
            catch (Exception ex)
            {
                // The inner exception is rethrown when there is one, else the exception itself.
                if (ex.InnerException != null)
                {
                    throw ex.InnerException;
                }

                throw;
            }
        }
    }
}
