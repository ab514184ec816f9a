/*
 * Tests authentication and authorization scripts, first through the authenticate and authorize
 * commands and then directly through SecurityProcessor. The authentication script accepts one user
 * name and password pair and returns a hashtable with Success, UserName and Claims, or a failure
 * with ErrorMessage. The role scripts receive a principal built from claims JSON, plus optional
 * user info, and grant a role when they return true. The direct tests check that a script
 * returning nothing, a script error, a duplicate header or a throwing role script each yields a
 * failed response or a partial result with InternalErrorMessage set, instead of an exception.
 */
using System.IO;
using PowerShellUniversal;
using Security;
using StandInServer;
using Xunit;

namespace Agents.Tests
{
    public class SecurityTests
    {
        /// <summary>
        /// The script reads the plain password through GetNetworkCredential, so the credential it
        /// receives must carry a recoverable password.
        /// </summary>
        private const string AuthenticationScript = @"param($Credential)
if ($Credential.UserName -eq 'ada' -and $Credential.GetNetworkCredential().Password -eq 'lovelace') {
    @{ Success = $true; UserName = 'ada'; Claims = @(@{ Type = 'role'; Value = 'admin' }) }
} else {
    @{ Success = $false; ErrorMessage = 'Bad user name or password' }
}";

        [Fact]
        public void AuthenticationScriptAcceptsOneUserAndRefusesAnother()
        {
            var script = StandIn.WriteFile("authentication.ps1", AuthenticationScript);

            // Both runs use the same script: the matching pair is accepted and the other pair is
            // refused.
            var accepted = StandIn.Run("authenticate", script, "ada", "lovelace");
            var refused = StandIn.Run("authenticate", script, "bob", "secret");

            Assert.Contains("success: True", accepted);
            Assert.Contains("user: ada", accepted);
            // The returned claims are printed as a JSON array of Type and Value objects.
            Assert.Contains("claims: [{\"Type\":\"role\",\"Value\":\"admin\"}]", accepted);
            Assert.Contains("success: False", refused);
            Assert.Contains("error: Bad user name or password", refused);
        }

        [Fact]
        public void RoleScriptsGrantTheRolesTheyReturnTrueFor()
        {
            var claims = StandIn.WriteFile("claims.json", "{\"Identity\":{\"Name\":\"ada\"},\"Claims\":[{\"Type\":\"role\",\"Value\":\"admin\"}]}");
            // The admin script is truthy only when both the identity name and the admin claim
            // match.
            var admin = StandIn.WriteFile("admin.ps1", "param($User) $User.Identity.Name -eq 'ada' -and ($User.Claims | Where-Object Value -eq 'admin')");
            // The reader script uses its second parameter, which is filled from the JSON given
            // with --userinfo.
            var reader = StandIn.WriteFile("reader.ps1", "param($User, $UserInfo) $UserInfo.department -eq 'reading'");
            var writer = StandIn.WriteFile("writer.ps1", "param($User) $false");

            var output = StandIn.Run("authorize", claims, "Administrator=" + admin, "Reader=" + reader, "Writer=" + writer, "--userinfo", "{\"department\":\"reading\"}");

            // The granted roles are listed in argument order, and the newline right after Reader
            // shows that the writer role, whose script returns false, is absent.
            Assert.Contains("valid roles: Administrator, Reader" + System.Environment.NewLine, output);
        }

        private static SecurityProcessor CreateProcessor()
        {
            // Each processor gets the default environment and a client from a fresh ServerState,
            // whose log goes to a discarded writer.
            return new SecurityProcessor(new EnvironmentConfig { Environment = new ExecutionEnvironment("default") }, new ServerState(new StringWriter()).CreateClient());
        }

        [Fact]
        public void ScriptThatReturnsNothingFailsWithAHint()
        {
            // A script that only declares its parameter returns nothing, which must fail with an
            // explanatory message.
            var response = CreateProcessor().AuthenticateAsync(new AuthenticateRequest { UserName = "ada", Password = "x", Script = "param($Credential)" }).ToResult();

            Assert.False(response.Success);
            Assert.StartsWith("Authentication did not return a value.", response.InternalErrorMessage);
        }

        [Fact]
        public void ScriptErrorWithoutAResultFailsWithTheError()
        {
            // Write-Error is not terminating, so the script ends without a result, and the message
            // must combine the missing-result notice with the error text.
            var response = CreateProcessor().AuthenticateAsync(new AuthenticateRequest { UserName = "ada", Password = "x", Script = "param($Credential) Write-Error 'directory offline'" }).ToResult();

            Assert.False(response.Success);
            Assert.Contains("Did not receive authentication result.", response.InternalErrorMessage);
            Assert.Contains("directory offline", response.InternalErrorMessage);
        }

        [Fact]
        public void DuplicateHeaderFailsTheResponseInsteadOfThrowing()
        {
            var request = new AuthenticateRequest { UserName = "ada", Password = "x", Script = "param($Credential) @{ Success = $true }" };
            request.Headers.Add(new KeyValue { Key = "X-Id", Value = "1" });
            // Adding the same header key twice must fail the response and name the key, instead of
            // letting an exception escape.
            request.Headers.Add(new KeyValue { Key = "X-Id", Value = "2" });

            var response = CreateProcessor().AuthenticateAsync(request).ToResult();

            Assert.False(response.Success);
            Assert.Contains("X-Id", response.InternalErrorMessage);
        }

        [Fact]
        public void RoleScriptThatThrowsKeepsTheOtherRoles()
        {
            var request = new AuthorizationRequest { ClaimsPrincipal = "{\"Identity\":{\"Name\":\"ada\"}}" };
            request.Scripts.Add(new AuthorizationScript { Name = "Broken", Script = "param($User) throw 'role store offline'" });
            // The first script throws while the second succeeds, so one failing role must not cost
            // the others, and its error must still be reported.
            request.Scripts.Add(new AuthorizationScript { Name = "Reader", Script = "param($User) $User.Identity.Name -eq 'ada'" });

            var response = CreateProcessor().AuthorizeAsync(request).ToResult();

            Assert.Equal(new[] { "Reader" }, response.ValidRoles);
            Assert.Contains("role store offline", response.InternalErrorMessage);
        }
    }
}
