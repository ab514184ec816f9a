using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using PowerShellUniversal;
using PowerShellUniversal.Extensibility;
using StandInServer;
using UniversalAutomation.ViewModels;
using Xunit;

namespace Agents.Tests
{
    public class ConfigurationTests
    {
        [Fact]
        public void ServicesAreWrittenToTheirFileAndAnEditedFileIsReadBack()
        {
            // A fresh temporary repository, so files from other runs cannot leak in.
            var repository = Directory.CreateTempSubdirectory().FullName;
            var script = StandIn.WriteFile("two.ps1", "param($Plugin)\nImport-Module $Plugin\nNew-PSUService -Name VPN | Out-Null\nNew-PSUService -Name Mail | Out-Null");
            StandIn.Run("job", script, "--plugin", ResourceTests.ServiceCatalog, "--config", repository, "Plugin=" + ResourceTests.ServiceCatalog);

            var file = Path.Combine(repository, ".universal", "services.ps1");
            // Written services keep their creation order, VPN before Mail, stored as JSON in a
            // .ps1 file.
            Assert.Equal(new[] { "VPN", "Mail" }, JArray.Parse(File.ReadAllText(file)).Select(m => (string)m["Name"]));

            // Overwrites the file with one service that has a description, and adds a status file
            // whose entry has no Id.
            File.WriteAllText(file, "[ { \"Id\": 1, \"Name\": \"VPN\", \"Description\": \"Remote access\" } ]");
            File.WriteAllText(Path.Combine(repository, ".universal", "serviceStatuses.ps1"), "[ { \"Name\": \"Open\" } ]");
            var output = StandIn.Run("plugin", ResourceTests.ServiceCatalog, "--config", repository, "--connection-string", "Server=127.0.0.1,1;Connect Timeout=1");

            Assert.Contains("read services.ps1: ok", output);
            // Picks the single printed "Service: " line and parses its JSON; only VPN may remain,
            // with the description from the edited file.
            var services = JArray.Parse(output.Split('\n').Single(m => m.StartsWith("Service: ")).Substring("Service: ".Length));
            Assert.Equal("VPN", (string)services.Single()["Name"]);
            Assert.Equal("Remote access", (string)services.Single()["Description"]);
            // The status file gave no Id, so the read must have assigned Id 1.
            Assert.Contains("ServiceStatus: [{\"Id\":1,\"Name\":\"Open\"", output);
        }

        /// <summary>
        /// Equality and hash code use Name only, so two Items with the same Name and different Ids
        /// compare equal.
        /// </summary>
        public class Item : IConfigurationModel
        {
            public long Id { get; set; }

            [SerializerHint("Name")]
            public string Name { get; set; }

            [SerializerHint("Description")]
            public string Description { get; set; }

            public bool ReadOnly { get; set; }

            public override bool Equals(object obj) => obj is Item item && item.Name == Name;

            public override int GetHashCode() => Name.GetHashCode();
        }

        /// <summary>
        /// Seeds one item named default; its file is items.ps1 under .universal.
        /// </summary>
        private class SeededScript : ResourceConfigurationScript<Item>
        {
            public SeededScript(IServiceProvider serviceProvider) : base(serviceProvider, "items.ps1")
            {
            }

            protected override IEnumerable<Item> GetDefaultItems() => new[] { new Item { Name = "default" } };
        }

        private readonly StringWriter _output = new StringWriter();
        private readonly ServerState _state;
        /// <summary>
        /// Each test instance gets its own temporary repository.
        /// </summary>
        private readonly string _repository = Directory.CreateTempSubdirectory().FullName;
        private readonly SeededScript _script;

        public ConfigurationTests()
        {
            _state = new ServerState(_output);
            // No plugins, and null for the third argument; the script is bound to this test's
            // ServerState and repository.
            _script = new SeededScript(PluginHost.BuildServices(_state, new IPlugin[0], null, _repository));
            // The tests write items.ps1 straight into this folder, so it has to exist first.
            Directory.CreateDirectory(Path.Combine(_repository, ".universal"));
        }

        /// <summary>
        /// The first access creates a MemoryTable for Item in the state's store; later accesses
        /// return that same table.
        /// </summary>
        private ITable<Item> Items => _state.Resources.GetTable<Item>();

        private string FilePath => Path.Combine(_repository, ".universal", "items.ps1");

        /// <summary>
        /// Region blocks are removed first, lazily and across lines, so a header or footer cannot
        /// break JSON parsing.
        /// </summary>
        private string[] NamesInFile => JArray.Parse(Regex.Replace(File.ReadAllText(FilePath), "(?s)#region.*?#endregion", string.Empty)).Select(m => (string)m["Name"]).ToArray();

        [Fact]
        public void EmptyFileSeedsTheDefaultItems()
        {
            // An empty file must count as a successful read and bring in the default items.
            File.WriteAllText(FilePath, string.Empty);

            Assert.True(_script.ReadAsync(_repository).Result.Success);

            Assert.Equal(new[] { "default" }, Items.Get().Select(m => m.Name));
        }

        [Fact]
        public void WriteReplacesAKnownItemInPlaceAndAppendsANewOne()
        {
            foreach (var name in new[] { "a", "b", "c" })
            {
                // The writes below rely on these getting Ids 1, 2 and 3.
                Items.Insert(new Item { Name = name });
            }

            // Id 2 matches b, so b2 takes b's place in the file.
            _script.WriteAsync(new Item { Id = 2, Name = "b2" }, null).Wait();
            Assert.Equal(new[] { "a", "b2", "c" }, NamesInFile);

            // Id 9 matches nothing, so d is appended; the expected a, b, c, d shows that each
            // write starts from the table, which still holds b, and not from the file's b2.
            _script.WriteAsync(new Item { Id = 9, Name = "d" }, null).Wait();
            Assert.Equal(new[] { "a", "b", "c", "d" }, NamesInFile);
        }

        [Fact]
        public void HeaderAndFooterRegionsSurviveAWrite()
        {
            // A header region, an empty array and a footer region; the write must keep both
            // regions and replace only the array.
            File.WriteAllText(FilePath, "#region PSUHeader\nImport-Module Tools\n#endregion\n[]\n#region PSUFooter\n# the end\n#endregion");
            Items.Insert(new Item { Name = "a" });

            // Items.Get(1) is the item just inserted.
            _script.WriteAsync(Items.Get(1), null).Wait();

            var contents = File.ReadAllText(FilePath);
            Assert.StartsWith("#region PSUHeader\nImport-Module Tools\n#endregion", contents);
            Assert.EndsWith("#region PSUFooter\n# the end\n#endregion", contents);
            Assert.Equal(new[] { "a" }, NamesInFile);
        }

        [Fact]
        public void ReadFromAnotherRootAddsReadOnlyItemsThatWritesLeaveOut()
        {
            Items.Insert(new Item { Name = "own" });
            var otherRoot = Directory.CreateTempSubdirectory().FullName;
            Directory.CreateDirectory(Path.Combine(otherRoot, ".universal"));
            // The other root's file holds one item without an Id.
            File.WriteAllText(Path.Combine(otherRoot, ".universal", "items.ps1"), "[ { \"Name\": \"shared\" } ]");

            Assert.True(_script.ReadAsync(otherRoot).Result.Success);
            Assert.Equal(new[] { "own", "shared" }, Items.Get().Select(m => m.Name).OrderBy(m => m));
            // Items read from another root are marked ReadOnly.
            Assert.True(Items.Get().Single(m => m.Name == "shared").ReadOnly);

            // Writing this repository's own item leaves the read-only shared item out of its file.
            _script.WriteAsync(Items.Get().Single(m => m.Name == "own"), null).Wait();
            Assert.Equal(new[] { "own" }, NamesInFile);
        }

        [Fact]
        public void FailingReadReportsTheErrorAndNotifies()
        {
            // Text that is not valid JSON must make the read fail.
            File.WriteAllText(FilePath, "{ not json");

            var result = _script.ReadAsync(_repository).Result;

            Assert.False(result.Success);
            Assert.False(string.IsNullOrEmpty(result.Error));
            // The failure is printed with the file name and the same error text the result
            // carries.
            Assert.Contains("configuration error in items.ps1: " + result.Error, _output.ToString());
        }

        /// <summary>
        /// Each access makes a new database over the same ResourceStore; the tests rely on rows
        /// inserted through one access being seen through the next.
        /// </summary>
        private IDatabase Database => MemoryDatabase.Create(_state.Resources);

        [Fact]
        public void JobPagesFilterByStatusAndCountBeforePaging()
        {
            // The expected ids below assume insertion order: Running 1, Queued 2, Completed 3,
            // Failed 4, Canceled 5.
            foreach (var status in new[] { JobStatus.Running, JobStatus.Queued, JobStatus.Completed, JobStatus.Failed, JobStatus.Canceled })
            {
                Database.Jobs.Insert(new Job { Status = status });
            }

            // Active must match Running and Queued; Take -1 asks for all rows and is replaced by
            // the count, 2.
            var active = new JobPagedViewModel { Status = JobStatus.Active, Take = -1 };
            active.PopulatePage(Database);
            // Sorting on whether the status is Queued puts Running first, so the check does not
            // depend on page order.
            Assert.Equal(new[] { JobStatus.Running, JobStatus.Queued }, active.Page.Select(m => m.Status).OrderBy(m => m == JobStatus.Queued));
            Assert.Equal(2, active.Take);

            // Historical matches Completed, Failed and Canceled, Ids 3, 4 and 5. Total counts all
            // three before paging, and descending by Id gives 5, 4, 3, so skipping 1 and taking 1
            // leaves 4.
            var historical = new JobPagedViewModel { Status = JobStatus.Historical, OrderBy = "Id", OrderDirection = OrderDirection.Descending, Skip = 1, Take = 1 };
            historical.PopulatePage(Database);
            Assert.Equal(3, historical.Total);
            Assert.Equal(new long[] { 4 }, historical.Page.Select(m => m.Id));

            // Ordering by a column Job lacks must leave Page null rather than throw.
            var unknownColumn = new JobPagedViewModel { OrderBy = "Owner", Take = -1 };
            unknownColumn.PopulatePage(Database);
            Assert.Null(unknownColumn.Page);
        }

        [Fact]
        public void NotificationPagesAreOrderedAndCountedBeforePaging()
        {
            foreach (var title in new[] { "first", "second", "third" })
            {
                Database.Notifications.Insert(new Notification { Title = title });
            }

            // Lowercase id must still order by Id. The predicate drops first and leaves second and
            // third, so Total is 2; skipping 1 of the ascending list leaves only third, even
            // though Take is 2.
            var page = new NotificationPagedViewModel { OrderBy = "id", OrderDirection = OrderDirection.Ascending, Skip = 1, Take = 2 };
            page.PopulatePage(Database, m => m.Title != "first");

            Assert.Equal(2, page.Total);
            Assert.Equal(new[] { "third" }, page.Page.Select(m => m.Title));
        }

        [Fact]
        public void LogPagesFilterByLevelsAndTakeEverythingWithMinusOne()
        {
            foreach (var level in new[] { "Error", "Warning", "Information", "Error" })
            {
                // PrintLog stores each message as a LogEntry in the store's logging, with its
                // level as text, and also prints it to _output; each message is its own level
                // name.
                _state.PrintLog(new AgentLogMessage { Level = Enum.Parse<AgentLogLevel>(level), Message = level, Feature = "Api" });
            }

            // The levels come as a comma-separated list: Error, Warning and the second Error
            // match, Information does not, and Take -1 becomes the count, 3.
            var page = new LogEntryPagedViewModel { Level = "Error,Warning", Take = -1 };
            page.PopulatePage(Database);

            Assert.Equal(3, page.Total);
            Assert.Equal(3, page.Take);
            Assert.Equal(new[] { "Error", "Error", "Warning" }, page.Page.Select(m => m.Level).OrderBy(m => m));

            var filtered = new LogEntryPagedViewModel { Level = "Error,Warning", Take = -1 };
            // The predicate applies on top of the level filter: dropping the Warning message
            // leaves the two Error entries.
            filtered.PopulatePage(Database, m => m.Message != "Warning");
            Assert.Equal(2, filtered.Total);
        }
    }
}
