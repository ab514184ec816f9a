/*
 * Exercises the plugin resource path in four ways: a job script imports the ServiceCatalog plugin
 * and manages services through the job's resource client, and the same cmdlets reach a
 * ResourceHttpServer over HTTP. The plugin command prints the features its host registers, and
 * EFTable runs create, read, update and delete operations over SQLite. ServerState.Resources holds
 * what the server stores, and Handle reads it back so tests can check the stored records without
 * going through the cmdlets. Two further tests check the errors raised when no server is named or
 * only a bare host is given, and one checks the catalog context's default connection string.
 */
using System;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PowerShellUniversal;
using PowerShellUniversal.Extensibility;
using StandInServer;
using Xunit;

namespace Agents.Tests
{
    public class ResourceTests
    {
        /// <summary>
        /// The plugin assembly path comes from test assembly metadata and is made absolute, so it
        /// works both as an Import-Module path and as a server option whatever the working
        /// directory.
        /// </summary>
        public static readonly string ServiceCatalog = Path.GetFullPath(typeof(ResourceTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(m => m.Key == "ServiceCatalog").Value);

        [Fact]
        public void JobScriptManagesServicesThroughTheResourceClient()
        {
            // The script creates two services, changes one and removes the other, printing the
            // names after each step so every step shows in the output.
            var script = StandIn.WriteFile("services.ps1", @"param($Plugin)
Import-Module $Plugin
New-PSUService -Name 'VPN' | Out-Null
New-PSUService -Name 'Mail' | Out-Null
""created: $((Get-PSUService).Name -join ',')""
$vpn = Get-PSUService | Where-Object Name -eq 'VPN'
$vpn.Description = 'Remote access'
Set-PSUService -Service $vpn
""updated: $((Get-PSUService | Where-Object Name -eq 'VPN').Description)""
Remove-PSUService -Service (Get-PSUService | Where-Object Name -eq 'Mail')
""removed: $((Get-PSUService).Name -join ',')""");

            // The assembly is passed twice: once as the server's plugin option and once as the
            // script's Plugin parameter for Import-Module.
            var output = StandIn.Run("job", script, "--plugin", ServiceCatalog, "Plugin=" + ServiceCatalog);

            Assert.Contains("output System.String: created: VPN,Mail", output);
            Assert.Contains("output System.String: updated: Remote access", output);
            Assert.Contains("output System.String: removed: VPN", output);
            // The server prints its stored Service records as JSON; VPN holds Id 1 because it was
            // created first, and it keeps the updated description.
            Assert.Contains("held Service: [{\"Id\":1,\"Name\":\"VPN\",\"Description\":\"Remote access\"", output);
        }

        /// <summary>
        /// Imports the plugin module in its own statement before the script and passes the
        /// arguments positionally, so the script reads them as $args[0]. Errors are returned as
        /// strings instead of being thrown, so a test can assert on their text.
        /// </summary>
        private static InvokeResult Invoke(string script, params object[] arguments)
        {
            using var powerShell = PowerShell.Create();
            // AddStatement keeps the import and the script as separate statements in one
            // invocation, so the cmdlets exist by the time the script runs.
            powerShell.AddScript($"Import-Module '{ServiceCatalog}'").AddStatement().AddScript(script);
            foreach (var argument in arguments)
            {
                powerShell.AddArgument(argument);
            }

            return new InvokeResult(powerShell.Invoke(), powerShell.Streams.Error.Select(m => m.ToString()).ToList());
        }

        private record InvokeResult(System.Collections.ObjectModel.Collection<PSObject> Output, System.Collections.Generic.List<string> Errors);

        [Fact]
        public void CmdletsManageServicesOverHttp()
        {
            var state = new ServerState(new StringWriter());
            using var server = new ResourceHttpServer(state.Resources);
            // Held reads the stored Service records straight from server state, bypassing HTTP, so
            // each assertion checks what the server kept.
            string Held() => state.Resources.Handle(RequestType.Get, "Service", 0, null);

            Invoke("New-PSUService -Name VPN -ComputerName $args[0] -AppToken token; New-PSUService -Name Mail -ComputerName $args[0] -AppToken token", server.Url);
            Assert.Contains("\"Name\":\"VPN\"", Held());
            Assert.Contains("\"Name\":\"Mail\"", Held());

            // The service object fetched over HTTP is edited locally and sent back with
            // Set-PSUService, which is the round trip being tested.
            Invoke("$vpn = Get-PSUService -ComputerName $args[0] | Where-Object Name -eq VPN; $vpn.Description = 'Remote access'; Set-PSUService -Service $vpn -ComputerName $args[0]", server.Url);
            Assert.Contains("\"Description\":\"Remote access\"", Held());

            // After the removal only Mail is gone, and VPN must still be held.
            Invoke("Remove-PSUService -Service (Get-PSUService -ComputerName $args[0] | Where-Object Name -eq Mail) -ComputerName $args[0]", server.Url);
            Assert.DoesNotContain("Mail", Held());
            Assert.Contains("VPN", Held());
        }

        [Fact]
        public void CmdletWithoutAClientOrComputerNameAsksForOne()
        {
            // A plain runspace has no job client, so with no ComputerName the cmdlet must report
            // one error asking for it.
            var result = Invoke("New-PSUService -Name VPN");

            Assert.Contains("Please specify a ComputerName", result.Errors.Single());
        }

        [Fact]
        public void BareHostNameIsReachedOnPort5000()
        {
            // A host given without scheme or port is turned into an http URL on port 5000, which
            // the error message carries.
            var result = Invoke("New-PSUService -Name VPN -ComputerName 127.0.0.1");

            Assert.Contains("http://127.0.0.1:5000/api/v1/Service", result.Errors.Single());
        }

        [Fact]
        public void PluginCommandPrintsTheFeaturesTheHostRegisters()
        {
            // The connection string points at port 1 with a 2-second timeout, so the table check
            // fails quickly and the command reports the failure instead of stopping.
            var output = StandIn.Run("plugin", ServiceCatalog, "--connection-string", "Server=127.0.0.1,1;Database=catalog;User Id=sa;Password=none;Connect Timeout=2;TrustServerCertificate=True");

            Assert.Contains("plugin Service Catalog 1.0.0", output);
            Assert.Contains("resource service \"Services\" type=Create model=Service category=service-catalog icon=CheckList menu=True", output);
            Assert.Contains("  field tags \"Tags\" Resource required of platform/tag multiple", output);
            Assert.Contains("  field scriptParameters \"Include Script Parameters\" Boolean\n", output.Replace("\r\n", "\n"));
            // A resource with an empty name and title still prints, showing two spaces and an
            // empty quoted title.
            Assert.Contains("resource  \"\" type=Create model=ServiceStatus", output);
            Assert.Contains("resource service-request \"Service Requests\" type=Read model=ServiceRequest", output);
            Assert.Contains("  field service \"Service\" String required\n  field user \"User\" String required\n", output.Replace("\r\n", "\n"));
            Assert.Contains("category service-catalog \"Service Catalog\" icon=RecentActors", output);
            // The failure line names the database context and carries the SQL client's network
            // error text.
            Assert.Contains("tables of ServiceCatalogDatabase failed: A network-related or instance-specific error", output);
        }

        [Fact]
        public void CatalogContextWithoutAConnectionStringSettingUsesTheLocalDefault()
        {
            // BuildServices gets no connection settings, so the catalog context, looked up by type
            // name in the plugin's assembly, must fall back to its local default.
            var plugins = PluginHost.Load(ServiceCatalog);
            var provider = PluginHost.BuildServices(new ServerState(new StringWriter()), plugins, null, null);
            var context = (DbContext)provider.GetRequiredService(plugins[0].GetType().Assembly.GetType("PowerShellUniversal.ServiceCatalogDatacontext"));

            Assert.StartsWith("Data Source=localhost;Initial Catalog=universal;", context.Database.GetConnectionString());
        }

        /// <summary>
        /// Minimal model and context for the EFTable test below.
        /// </summary>
        public class Note : IModel
        {
            public long Id { get; set; }

            public string Text { get; set; }
        }

        public class NoteContext : DbContext
        {
            public NoteContext(DbContextOptions<NoteContext> options) : base(options)
            {
            }

            public DbSet<Note> Notes { get; set; }
        }

        [Fact]
        public void EFTableStoresAndQueriesThroughItsDbContext()
        {
            // An in-memory SQLite database lives only while its connection is open, so one opened
            // connection is shared by every context the provider creates.
            using var connection = new SqliteConnection("Data Source=:memory:");
            connection.Open();
            var provider = new ServiceCollection().AddDbContext<NoteContext>(options => options.UseSqlite(connection)).BuildServiceProvider();
            using (var scope = provider.CreateScope())
            {
                // The schema is created once in its own scope before EFTable uses the provider.
                scope.ServiceProvider.GetRequiredService<NoteContext>().Database.EnsureCreated();
            }

            var table = new EFTable<Note>(typeof(NoteContext), provider);
            var first = table.Insert(new Note { Text = "a" });
            table.Insert(new Note { Text = "b" });
            table.Insert(new Note { Text = "c" });

            Assert.Equal("a", table.Get(first.Id).Text);
            first.Text = "z";
            table.Update(first);
            Assert.Equal("z", table.Get(first.Id).Text);
            // The query is disposed after counting; a and c match, so the count is 2.
            using (var query = table.Where(m => m.Text != "b"))
            {
                Assert.Equal(2, query.Count());
            }

            // Sorted by Text descending the rows are c, b, a, and the arguments 1 and 1 must yield
            // just c.
            Assert.Equal(new[] { "c" }, table.Page(m => m.Text, OrderDirection.Descending, 1, 1).Select(m => m.Text));
            table.DeleteRange(notes => notes.Where(m => m.Text == "b"));
            table.Delete(table.Get(first.Id));
            // After b is deleted by predicate and a by entity, only c remains.
            Assert.Equal(new[] { "c" }, table.Get().Select(m => m.Text));
        }
    }
}
