using System.IO;
using System.Threading.Tasks;
using PowerShellUniversal;
using StandInServer;
using UniversalAutomation.Host;
using Xunit;

namespace Agents.Tests
{
    public class AppTests
    {
        /// <summary>
        /// The app's value is the final hashtable; every endpoint is registered through $PSCmdlet,
        /// and greet's scriptblock uses $greeting from the startup script.
        /// </summary>
        private const string AppScript = @"[CmdletBinding()]
param()
$greeting = 'Hello'
$endpoint = [UniversalDashboard.Models.Endpoint]::new({ ""$greeting $($EventData.name)"" })
$endpoint.Register('greet', $PSCmdlet)
$admin = [UniversalDashboard.Models.Endpoint]::new({ 'secret' })
$admin.Register('admin', [string[]]@('Administrator'), $PSCmdlet)
$broken = [UniversalDashboard.Models.Endpoint]::new({ throw 'store offline' })
$broken.Register('broken', $PSCmdlet)
@{ title = 'Greeter' }";

        [Fact]
        public void AppServesItsJsonPerSessionAndRunsItsEndpoints()
        {
            var app = StandIn.WriteFile("app.ps1", AppScript);
            // The asset is named relative to the app script, so the expected path is logo.png in
            // the same temporary folder.
            var logo = Path.Combine(Path.GetDirectoryName(app), "logo.png");
            File.WriteAllText(logo, "png");

            // greet gets a JSON object as event data; double is registered at run time and then
            // called with 21. Its 21 * 2 is expected as "[42]", while greet's string answer is
            // expected without brackets.
            var output = StandIn.Run("app", app, "--asset", "logo.png", "--endpoint", "greet={\"name\":\"Ada\"}", "--register", "double=$EventData * 2", "--endpoint", "double=21");

            Assert.Contains("startup complete", output);
            Assert.Contains("session exists: False", output);
            Assert.Contains("app: {\"title\":\"Greeter\"}", output);
            Assert.Contains("session exists: True", output);
            Assert.Contains("title: Greeter", output);
            Assert.Contains("asset logo.png: " + logo, output);
            Assert.Contains("endpoint greet: Success Hello Ada", output);
            Assert.Contains("endpoint double: Success [42]", output);
        }

        /// <summary>
        /// Each test gets a new instance, and so an empty writer.
        /// </summary>
        private readonly StringWriter _output = new StringWriter();

        /// <summary>
        /// Hands over the startup script path, starts the app, then fetches it for session s1 and
        /// page home; Execute sends that same session and page with every endpoint call.
        /// </summary>
        private UniversalDashboardService Start(string script, bool enableDebugger = false)
        {
            var state = new ServerState(_output);
            var service = new UniversalDashboardService(new AppCommand.DashboardClient(state), state.CreateClient());
            var environment = new EnvironmentConfig { Environment = new ExecutionEnvironment("default") { EnableDebugger = enableDebugger }, StartupScript = StandIn.WriteFile("app.ps1", script) };
            service.StartupInfo(new DashboardStartup { Environment = environment }).ToResult();
            service.StartDashboard().ToResult();
            service.GetDashboard(new DashboardInfo { SessionId = "s1", PageId = "home" }).ToResult();
            return service;
        }

        /// <summary>
        /// Roles are passed as given; the default is none, which is enough for endpoints that have
        /// no roles.
        /// </summary>
        private static DashboardExecuteEndpointResponse Execute(UniversalDashboardService service, string id, params string[] roles)
        {
            return service.ExecuteEndpoint(new DashboardExecuteEndpointRequest { EndpointId = id, SessionId = "s1", PageId = "home", Roles = new(roles) }).ToResult();
        }

        [Fact]
        public void AppScriptWithoutAnAppReportsAStartupError()
        {
            // The script only writes an error and returns no app; Start still calls StartDashboard
            // and GetDashboard, and the test needs both to finish without throwing.
            var service = Start("Write-Error 'no app today'");

            Assert.Contains("startup error: Error starting app.", _output.ToString());
            Assert.Contains("no app today", service.GetStartupError().ToResult().Value);
        }

        [Fact]
        public void EndpointsAnswerByRoleExistenceAndOutcome()
        {
            var service = Start(AppScript);

            // Reader is refused, while lowercase administrator is accepted for the Administrator
            // role, so role names must match without regard to case.
            Assert.Equal(ExecutionResultType.NotAuthorized, Execute(service, "admin", "Reader").Type);
            Assert.Equal("secret", Execute(service, "admin", "administrator").Data);
            // An unknown id and a thrown error both come back as result types, and the thrown text
            // comes back as ExtendedErrorMessage.
            Assert.Equal(ExecutionResultType.EndpointNotFound, Execute(service, "missing").Type);
            var broken = Execute(service, "broken");
            Assert.Equal(ExecutionResultType.TerminatingError, broken.Type);
            Assert.Equal("store offline", broken.ExtendedErrorMessage);
        }

        [Fact]
        public void EndpointsRegisteredFromOneTemplateKeepTheirOwnVariables()
        {
            // ada and bob are built from template with their own variables. ada keeps the
            // template's greeting and bob overrides it, and afterwards the template must still
            // answer with its own Hello.
            var service = Start(@"[CmdletBinding()] param()
$greeting = 'Hello'
$template = [UniversalDashboard.Models.Endpoint]::new({ $greeting })
$template.Register('template', $PSCmdlet)
[UniversalDashboard.Models.Endpoint]::new({ ""$greeting $name"" }).Register('ada', $PSCmdlet, $template, @{ name = 'Ada' })
[UniversalDashboard.Models.Endpoint]::new({ ""$greeting $name"" }).Register('bob', $PSCmdlet, $template, @{ name = 'Bob'; greeting = 'Hi' })
@{ title = 'Templates' }");

            Assert.Equal("Hello Ada", Execute(service, "ada").Data);
            Assert.Equal("Hi Bob", Execute(service, "bob").Data);
            Assert.Equal("Hello", Execute(service, "template").Data);
        }

        [Fact]
        public void ContentScriptRunsOnceAndIsUnregistered()
        {
            var service = Start(AppScript);

            // Content without an EndpointId runs as a one-off endpoint; 6 * 7 comes back as
            // "[42]".
            var response = service.ExecuteEndpoint(new DashboardExecuteEndpointRequest { Content = "6 * 7", SessionId = "s1", PageId = "home" }).ToResult();

            Assert.Equal("[42]", response.Data);
            // After the call, diagnostics may list only the three endpoints of AppScript, so the
            // content endpoint must have been removed.
            Assert.DoesNotContain(service.GetDiagnostics().ToResult().Endpoints, m => m.Id != "greet" && m.Id != "admin" && m.Id != "broken");
        }

        [Fact]
        public void ContinueResumesAnEndpointTheDebuggerStopped()
        {
            // With the debugger enabled, Wait-Debugger holds the endpoint until Continue is called
            // with its id.
            var service = Start("[CmdletBinding()] param()\n[UniversalDashboard.Models.Endpoint]::new({ Wait-Debugger; 'resumed' }).Register('paused', $PSCmdlet)\n@{ title = 'Debug' }", enableDebugger: true);

            var running = Task.Run(() => Execute(service, "paused"));
            // The call must still be unfinished after one second, and Continue must release it
            // within thirty seconds.
            Assert.False(running.Wait(1000));
            service.Continue("paused").AsTask().Wait();

            Assert.True(running.Wait(30000));
            Assert.Equal("resumed", running.Result.Data);
        }
    }
}
