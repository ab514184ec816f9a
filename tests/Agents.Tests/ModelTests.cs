/*
 * Checks the equality, hashing and helper behaviour of the PowerShellUniversal model types.
 * EqualPairs feeds pairs of objects that must count as equal into one theory, which asserts both
 * Equals and matching hash codes, because equal objects with different hashes would be missed by
 * sets and dictionaries. The other tests cover Endpoint regex rebuilding, case-insensitive
 * Hashtable lookup, DashboardPage property comparison and stopping a running pipeline through
 * UAServer.
 */
using System.Collections;
using System.Collections.Generic;
using System.Management.Automation;
using PowerShellUniversal;
using Xunit;

namespace Agents.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// In each pair the two objects differ only in what that type's equality must ignore: the
        /// letter case of a name, path, role or URL, or a property outside the identity, such as
        /// the title or an Id.
        /// </summary>
        public static IEnumerable<object[]> EqualPairs()
        {
            // The Ids differ as well as the role's case, so equality must rest on the other fields
            // and compare Role without regard to case.
            yield return new object[] { new AccessControl { Id = 1, Role = "Admin", ObjectId = "o", Tag = "t" }, new AccessControl { Id = 2, Role = "admin", ObjectId = "o", Tag = "t" } };
            yield return new object[] { new ExecutionEnvironment("Agent"), new ExecutionEnvironment("agent") };
            // The two dictionaries are separate instances, so equality must compare their entries
            // rather than their references.
            yield return new object[] { new LoggingTarget { Type = "File", Properties = new() { ["path"] = "a" } }, new LoggingTarget { Type = "File", Properties = new() { ["path"] = "a" } } };
            // Different titles still compare equal, so Title takes no part in LoginPage equality.
            yield return new object[] { new LoginPage { Title = "a" }, new LoginPage { Title = "b" } };
            // The module path differs in case as well as the name.
            yield return new object[] { new Module("Tools", null, "/m"), new Module("tools", null, "/M") };
            yield return new object[] { new Page { Id = 1, Name = "a" }, new Page { Id = 1, Name = "b" } };
            yield return new object[] { new RateLimitRule { Endpoint = "/a", Limit = 1 }, new RateLimitRule { Endpoint = "/A", Limit = 1 } };
            yield return new object[] { new Script("A.ps1"), new Script("a.ps1") };
            yield return new object[] { new Tag("Prod"), new Tag("prod") };
            yield return new object[] { new Variable("X"), new Variable("x") };
            // The names differ but the Id is shared, so these pages are identified by Id.
            yield return new object[] { new DashboardPage("Home") { Id = 3 }, new DashboardPage("Start") { Id = 3 } };
            // The Method arrays are separate instances with the same content.
            yield return new object[] { new Endpoint { Url = "/A", Method = new[] { "GET" } }, new Endpoint { Url = "/a", Method = new[] { "GET" } } };
        }

        [Theory]
        [MemberData(nameof(EqualPairs))]
        public void EqualModelsHashAlike(object first, object second)
        {
            Assert.True(first.Equals(second));
            // Equal objects must also hash alike, or hashed collections would fail to find one by
            // the other.
            Assert.Equal(first.GetHashCode(), second.GetHashCode());
        }

        [Fact]
        public void EndpointRegexFollowsItsUrl()
        {
            var endpoint = new Endpoint { Url = "^/a$" };
            Assert.Matches(endpoint.GetRegex(), "/a");

            // The second match only passes if GetRegex reflects the Url set after the first call.
            endpoint.Url = "^/b$";

            Assert.Matches(endpoint.GetRegex(), "/b");
        }

        [Fact]
        public void HashtableValueIsFoundIgnoringCaseAndMayBeNull()
        {
            // GetValue must find Name when asked for name, and a stored null must come back as
            // null instead of counting as missing.
            var hashtable = new Hashtable { ["Name"] = "ada", ["Note"] = null };

            Assert.Equal("ada", hashtable.GetValue("name"));
            Assert.Null(hashtable.GetValue("note"));
        }

        [Fact]
        public void PagesWithEqualRolesHaveEqualProperties()
        {
            // The stored page has an Id and the candidates have none, so PropertiesEqual must
            // ignore Id while still comparing Role.
            var stored = new DashboardPage("Home") { Id = 1, Role = new[] { "Admin" } };

            Assert.True(stored.PropertiesEqual(new DashboardPage("Home") { Role = new[] { "Admin" } }));
            Assert.False(stored.PropertiesEqual(new DashboardPage("Home") { Role = new[] { "Reader" } }));
        }

        [Fact]
        public void StoppingAnInProcessServerStopsItsPipeline()
        {
            var powerShell = PowerShell.Create().AddScript("Start-Sleep -Seconds 60");
            // BeginInvoke returns at once and leaves the sleep running, so Stop has a live
            // pipeline to end.
            powerShell.BeginInvoke();

            new UAServer(powerShell).Stop(false);

            Assert.Equal(PSInvocationState.Stopped, powerShell.InvocationStateInfo.State);
        }
    }
}
