using System.IO;
using System.Linq;
using System.Management.Automation;
using PowerShellUniversal;
using StandInServer;
using UniversalAutomation.Host;
using Xunit;

namespace Agents.Tests
{
    public class ApiTests
    {
        [Fact]
        public void ApiScriptAnswersWithJsonComputedFromBodyAndUrl()
        {
            // The id comes from the URL pattern and the name from the JSON body: /user/21 against
            // /user/:id gives id 21, doubled to 42, and the body gives Ada; the expected body is a
            // one-element JSON array holding that object.
            var script = StandIn.WriteFile("user.ps1", "param($id, $name)\n[PSCustomObject]@{ id = [int]$id * 2; greeting = \"Hello $name\" }");

            var output = StandIn.Run("api", script, "--url", "/user/:id", "--path", "/user/21", "--body", "{\"name\":\"Ada\"}");

            Assert.Contains("status: 200", output);
            Assert.Contains("content-type: application/json", output);
            Assert.Contains("body: [{\"id\":42,\"greeting\":\"Hello Ada\"}]", output);
        }
    }

    public class ChildProcessTests
    {
        [Fact]
        public void AgentReportsItsRunspacesAndAssembliesAndResetsItsPool()
        {
            // CRLF is turned into LF so that splitting on '\n' gives clean lines on any platform.
            var output = StandIn.Run("api", StandIn.WriteFile("ok.ps1", "'ok'"), "--runspaces").Replace("\r\n", "\n");

            // Counts agent lines that report an opened runspace; the reset line must report one
            // fewer, so with three such lines it must read "runspaces after reset: 2 open".
            var open = output.Split('\n').Count(m => m.StartsWith("runspace ") && m.Contains(": Opened"));
            Assert.Contains("assembly UniversalAutomation ", output);
            Assert.Contains("assembly PowerShellUniversal ", output);
            Assert.Contains($"runspaces after reset: {open - 1} open", output);
        }
    }

    public class PowerShellApiServiceTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test's output starts empty.
        /// </summary>
        private readonly StringWriter _output = new StringWriter();

        /// <summary>
        /// The test fails at once unless SetEnvironment returns an empty string; the endpoint gets
        /// Id 1, which Request always targets.
        /// </summary>
        private PowerShellApiService Create(string script, int timeout = 0, string processStartupScript = null)
        {
            var service = new PowerShellApiService(new ServerState(_output).CreateClient());
            var environment = new ExecutionEnvironment("default") { ProcessStartupScript = processStartupScript };
            Assert.Equal(string.Empty, service.SetEnvironment(new EnvironmentConfig { Environment = environment }));
            service.AddApi(new Endpoint { Id = 1, ScriptBlock = script, Timeout = timeout });
            return service;
        }

        /// <summary>
        /// Each tuple becomes one KeyValue parameter, in the order given.
        /// </summary>
        private static ApiRequest Request(params (string Key, string Value)[] parameters)
        {
            var request = new ApiRequest { Id = 1, Url = "/test", Method = "GET", ContentType = "application/json" };
            foreach (var (key, value) in parameters)
            {
                request.Parameters.Add(new KeyValue { Key = key, Value = value });
            }

            return request;
        }

        [Fact]
        public void BoolAndSwitchParametersAreParsedFromText()
        {
            // The script checks -is [bool], so the text "true" must become a real Boolean rather
            // than stay a string; for a switch parameter, the text "false" must leave the switch
            // unset.
            var response = Create("param([bool]$Enabled) if ($Enabled -is [bool] -and $Enabled) { 'on' } else { 'off' }").ExecuteRequest(Request(("Enabled", "true")));

            Assert.Equal(200, response.StatusCode);
            Assert.Equal("on", response.Body);
            Assert.Equal("off", Create("param([switch]$Enabled) if ($Enabled) { 'on' } else { 'off' }").ExecuteRequest(Request(("Enabled", "false"))).Body);
        }

        [Fact]
        public void UserNameThatTheParamBlockLacksBecomesAVariable()
        {
            // Username is not a parameter, so the lowercase key must still reach $Username as a
            // variable; PowerShell variable names ignore case.
            var response = Create("param($Item) \"$Item for $Username\"").ExecuteRequest(Request(("Item", "book"), ("username", "ada")));

            Assert.Equal("book for ada", response.Body);
        }

        [Fact]
        public void WriteErrorWithErrorActionStopAnswers400WithTheError()
        {
            var request = Request();
            // ErrorAction travels as the integer value of ActionPreference.Stop.
            request.ErrorAction = (int)ActionPreference.Stop;

            var response = Create("Write-Error 'no such user'; 'unreached'").ExecuteRequest(request);

            Assert.Equal(400, response.StatusCode);
            Assert.Contains("no such user", response.Body);
        }

        [Fact]
        public void InvalidJsonBodyAnswers400()
        {
            var request = Request();
            // The body arrives as the Body variable; text that does not parse as JSON must give a
            // 400 whose body starts with the fixed message.
            request.Variables.Add(new KeyValue { Key = "Body", Value = "{ not json" });

            var response = Create("'unreached'").ExecuteRequest(request);

            Assert.Equal(400, response.StatusCode);
            Assert.StartsWith("Invalid JSON body specified.", response.Body);
        }

        [Fact]
        public void ScriptThatOutlivesItsTimeoutAnswers408()
        {
            // The ten-second sleep outlasts the endpoint timeout of 1, so the request must end
            // with 408 instead of returning 'late'.
            var response = Create("Start-Sleep -Seconds 10; 'late'", timeout: 1).ExecuteRequest(Request());

            Assert.Equal(408, response.StatusCode);
        }

        [Fact]
        public void UnknownEndpointAnswersAnEmptyResponse()
        {
            var request = Request();
            // No endpoint has Id 99, and the service answers 200 with a null body rather than an
            // error.
            request.Id = 99;

            var response = Create("'unreached'").ExecuteRequest(request);

            Assert.Equal(200, response.StatusCode);
            Assert.Null(response.Body);
        }

        [Fact]
        public void ApiResponseFromTheScriptIsPassedThrough()
        {
            // An ApiResponse written by the script sets status, body and content type itself,
            // replacing the request's application/json.
            var response = Create("[PowerShellUniversal.ApiResponse]@{ StatusCode = 201; Body = 'made'; ContentType = 'text/plain' }").ExecuteRequest(Request());

            Assert.Equal(201, response.StatusCode);
            Assert.Equal("made", response.Body);
            Assert.Equal("text/plain", response.ContentType);
        }

        [Fact]
        public void ProcessStartupScriptErrorIsLogged()
        {
            // The startup script's error reaches ServerState.PrintLog, which prints "log {level}
            // {feature}: {message}"; that gives the expected line with level Error and feature
            // Api.
            Create("'ok'", processStartupScript: "Write-Error 'startup failed'");

            Assert.Contains("log Error Api: startup failed", _output.ToString());
        }
    }
}
