/*
 * Resolves assemblies the runtime cannot find by probing for a DLL with the requested simple name
 * in the folder this assembly was loaded from. Names containing "UniversalAutomation" are
 * declined. Any load failure is logged and treated as unresolved by returning null.
 */
using System;
using System.IO;
using System.Reflection;
using Serilog;

namespace UniversalAutomation
{
    public class AssemblyResolver
    {
        public static void Bind()
        {
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
        }
        
        public static  Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            var shortName = args.Name.Split(',')[0];
            
            Log.Logger.Information("OnAssemblyResolve: " + args.Name);

            try
            {
                if (shortName.Contains("UniversalAutomation"))
                {
                    return null;
                }

                var location = typeof(AssemblyResolver).Assembly.Location;
                var assemblyFolder = Path.GetDirectoryName(location);
    
                var newAssemblyPath = Path.Combine(assemblyFolder, shortName + ".dll");
                if (File.Exists(newAssemblyPath))
                {
                    Log.Logger.Information("Loading assembly " + newAssemblyPath);
                    return Assembly.LoadFrom(newAssemblyPath);
                }

                return null;
            }
            catch (Exception ex)
            {
                Log.Logger.Error(ex, "Failed to load assembly.");
            }
            
            return null;
        }
    }
}
