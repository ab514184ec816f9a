/*
 * Runs the modules command against module folders set up on disk and checks the listing it prints.
 * The first test builds a versioned Tools module whose manifest tags it PowerShellUniversal and an
 * unversioned Plain module. It expects command details only for the tagged module's function that
 * carries a Category attribute. The second test puts a module in the Modules folder beside the
 * agent and checks that this folder heads PSModulePath.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Agents.Tests
{
    public class ModulesTests
    {
        [Fact]
        public void ExtensionModuleArrivesWithItsCategorisedCommandsOnly()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            var tools = Directory.CreateDirectory(Path.Combine(folder, "Tools", "1.0.0")).FullName;
            // The PSData tag is what the listing reports as extension on the Tools line.
            File.WriteAllText(Path.Combine(tools, "Tools.psd1"), "@{ RootModule = 'Tools.psm1'; ModuleVersion = '1.0.0'; GUID = 'a3b1c2d4-0000-4000-8000-000000000001'; FunctionsToExport = @('Get-Thing', 'Set-Thing'); PrivateData = @{ PSData = @{ Tags = @('PowerShellUniversal') } } }");
            // Only Get-Thing carries Category and DisplayName, so Set-Thing, although exported,
            // must not be listed.
            File.WriteAllText(Path.Combine(tools, "Tools.psm1"), "function Get-Thing { [System.ComponentModel.Category('x')] [System.ComponentModel.DisplayName('y')] param() }\nfunction Set-Thing { param() }");
            var plain = Directory.CreateDirectory(Path.Combine(folder, "Plain")).FullName;
            // Plain has no manifest, so its version prints as 0.0, and its categorised function is
            // not listed because the module is not tagged.
            File.WriteAllText(Path.Combine(plain, "Plain.psm1"), "function Get-Plain { [System.ComponentModel.Category('x')] param() }");

            // Line endings are normalised so the assertions, which contain newlines, also hold
            // where output uses CRLF.
            var output = StandIn.Run("modules", "default", "--module-path", folder).Replace("\r\n", "\n");

            Assert.Contains("environment: default\n", output);
            Assert.Contains("module Tools 1.0.0 extension\n  command Get-Thing category=x display=y description=\n", output);
            Assert.DoesNotContain("Set-Thing", output);
            Assert.Contains("module Plain 0.0\n", output);
            Assert.DoesNotContain("Get-Plain", output);
        }

        [Fact]
        public void ModulesFolderBesideTheAgentComesFirstOnTheModulePath()
        {
            // The agent's folder is read from assembly metadata on the server program, so the test
            // finds the same Modules folder the command searches.
            var agentFolder = typeof(StandInServer.Program).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(m => m.Key == "AgentFolder").Value;
            var modules = Path.GetFullPath(Path.Combine(agentFolder, "Modules"));
            // Recording whether Modules already existed lets cleanup remove only what this test
            // created.
            var created = !Directory.Exists(modules);
            var module = Directory.CreateDirectory(Path.Combine(modules, "BesideTheAgent")).FullName;
            try
            {
                File.WriteAllText(Path.Combine(module, "BesideTheAgent.psm1"), "function Get-Beside { }");

                var output = StandIn.Run("modules", "default");

                // The folder directly follows the label and is followed by a separator, which
                // shows that it comes before the other path entries.
                Assert.Contains($"PSModulePath (default) - {modules}{Path.PathSeparator}", output);
                Assert.Contains("module BesideTheAgent 0.0", output);
            }
            finally
            {
                // If the test created Modules it deletes the whole folder; otherwise it removes
                // only its own module.
                Directory.Delete(created ? modules : module, true);
            }
        }
    }
}
