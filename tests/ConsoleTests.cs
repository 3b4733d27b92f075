/*
 * Runs each console program against its own store and checks both what it prints and what it
 * leaves in the XML. The tests go through Host for all of this. Edit changes the document before a
 * run, Run starts a program and returns its output, and Load, Web and List read the document back
 * afterwards. Runs that are meant to fail pass exitCode: 1.
 */
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
    // The console programs on the server object model and on the client object model.
    public class ConsoleTests
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each [Fact], so this Host.NewStore call
        /// runs once per test.
        /// </summary>
        private readonly string store = Host.NewStore();

        [Fact]
        public void ListRetrieverAppPrintsTheRootWebsLists()
        {
            // Trim drops the trailing newline, so Split gives no empty last entry. Assert.Equal
            // also checks the order of the three lists.
            Assert.Equal(new[] { "Shared Documents", "Calendar", "Links" }, Host.Run(store, "ListRetrieverApp.exe").Trim().Split('\n'));
        }

        [Fact]
        public void SimpleSPConsoleAppPrintsTheWebTitle()
        {
            Assert.Equal("Portal", Host.Run(store, "SimpleSPConsoleApp.exe").Trim());
        }

        [Fact]
        public void AnUnknownSiteUrlThrowsFileNotFound()
        {
            // With the portal site removed, the lookup in Store.Site throws FileNotFoundException.
            // The test expects exit code 1 and that exception's name in the output.
            Host.Edit(store, doc => doc.Root.Elements("Site").Where(s => (string)s.Attribute("Url") == "http://portal.example").Remove());
            Assert.Contains("System.IO.FileNotFoundException", Host.Run(store, "SimpleSPConsoleApp.exe", exitCode: 1));
        }

        [Fact]
        public void ModifyNavigationSettingsAddsTheNodeLast()
        {
            Assert.Contains("Adding Bing.com to the top navigation menu", Host.Run(store, "ModifyNavigationSettings.exe"));
            // Last() is used because the new node must come after any existing ones. The stored
            // values are checked against the Bing1 title and URL, while the printed message names
            // Bing.com.
            XElement node = Host.Web(Host.Load(store), "http://portal.example").Elements("TopNavigationNode").Last();
            Assert.Equal("Bing1.com", (string)node.Attribute("Title"));
            Assert.Equal("http://www.bing1.com", (string)node.Attribute("Url"));
        }

        [Fact]
        public void ListCreateDemoCreatesTheListOnceOnly()
        {
            Host.Run(store, "ListCreateDemo.exe");
            XElement list = Host.List(Host.Load(store), "http://sharepoint.example", "MyCustomList");
            Assert.Equal("This list was created programmatically", (string)list.Attribute("Description"));
            // A second run on the same store finds the list already there and must fail with exit
            // code 1.
            Assert.Contains("already exists", Host.Run(store, "ListCreateDemo.exe", exitCode: 1));
        }

        [Fact]
        public void SecurityObjectModelDemoBindsTheRoleToTheGroup()
        {
            Host.Run(store, "SecurityObjectModelDemo.exe");
            XElement assignment = Host.Web(Host.Load(store), "http://portal.example").Element("RoleAssignment");
            Assert.Equal("Test Group", (string)assignment.Attribute("Member"));
            Assert.Equal("Test Role", (string)assignment.Element("RoleDefinitionBinding").Attribute("Name"));
        }

        [Fact]
        public void SecurityObjectModelDemoReportsAMissingRoleOrGroup()
        {
            Host.Edit(store, doc => doc.Root.Descendants("RoleDefinition").Remove());
            // With every RoleDefinition removed, the run reports an error. Only the prefix is
            // checked, and no exitCode is passed, unlike the failing runs elsewhere.
            Assert.StartsWith("Error in app ", Host.Run(store, "SecurityObjectModelDemo.exe"));
            // Putting Test Role back on the portal site lets the next run get past the role and
            // fail on the missing group instead.
            Host.Edit(store, doc => doc.Root.Descendants("Site").First(s => (string)s.Attribute("Url") == "http://portal.example").Add(new XElement("RoleDefinition", new XAttribute("Name", "Test Role"))));
            Host.Edit(store, doc => doc.Root.Descendants("Group").Remove());
            Assert.StartsWith("Error in app Group cannot be found.", Host.Run(store, "SecurityObjectModelDemo.exe"));
            // Neither failing run may leave a RoleAssignment on the web.
            Assert.Null(Host.Web(Host.Load(store), "http://portal.example").Element("RoleAssignment"));
        }

        [Fact]
        public void ServerSideOMDemoListsTheFarmsServersAndServices()
        {
            string output = Host.Run(store, "ServerSideOMDemo.exe");
            // Servers come first, then services, one per line. Each service is printed as its
            // name, a space and its display name.
            Assert.Contains("***All Servers***\nSPAPP01\nSPWFE01\n***All Services***\nSPTimerV4 Microsoft SharePoint Foundation Timer\n", output);
        }

        [Fact]
        public void ManagedMetadataAPIDemoCreatesTheTerms()
        {
            Host.Run(store, "ManagedMetadataAPIDemo.exe");
            // Single() fails if the run left more than one term store.
            XElement set = Host.Load(store).Descendants("TermStore").Single().Element("Group").Element("TermSet");
            Assert.Equal("Electronics", (string)set.Attribute("Name"));
            // Descendants returns terms in document order, so this order alone does not prove
            // nesting. The next assertion checks that Split and Window sit under the first term.
            Assert.Equal(new[] { "Air Conditioner", "Split", "Window", "Television", "LCD", "Plasma" }, set.Descendants("Term").Select(t => (string)t.Attribute("Name")));
            Assert.Equal(new[] { "Split", "Window" }, set.Elements("Term").First().Elements("Term").Select(t => (string)t.Attribute("Name")));
        }

        [Fact]
        public void ManagedMetadataAPIDemoDoesNothingWithoutTheTermStore()
        {
            Host.Edit(store, doc => doc.Root.Descendants("TermStore").Remove());
            // Without a term store the program must print nothing and add no Term anywhere.
            Assert.Equal("", Host.Run(store, "ManagedMetadataAPIDemo.exe"));
            Assert.Empty(Host.Load(store).Descendants("Term"));
        }

        [Fact]
        public void Example6SetsTheWebAndListDescriptions()
        {
            // The output is compared untrimmed, so each line, the last included, must end with a
            // newline.
            Assert.Equal("Learn SharePoint Again\nUpdated Description Again\n", Host.Run(store, "Example6.exe"));
            XDocument doc = Host.Load(store);
            Assert.Equal("Learn SharePoint Again", (string)Host.Web(doc, "http://sharepoint.example").Attribute("Description"));
            Assert.Equal("Updated Description Again", (string)Host.List(doc, "http://sharepoint.example", "Books").Attribute("Description"));
        }

        [Fact]
        public void Example3PrintsTheListTitle()
        {
            Assert.Equal("Books\n", Host.Run(store, "Example3.exe"));
        }

        [Fact]
        public void Example7DeletesTheListAndFailsWhenItIsGone()
        {
            Host.Run(store, "Example7.exe");
            // The second run finds no list and must exit with 1, printing the client object
            // model's ServerException.
            Assert.Null(Host.List(Host.Load(store), "http://intranet.example", "ToDelete"));
            Assert.Contains("Microsoft.SharePoint.Client.ServerException: List 'ToDelete' does not exist", Host.Run(store, "Example7.exe", exitCode: 1));
        }

        [Fact]
        public void Example2PrintsTheFirstFieldAndTheItemCount()
        {
            // The title of the first field, then the item count, each on its own line.
            Assert.Equal("Title\n2\n", Host.Run(store, "Example2.exe"));
        }

        [Fact]
        public void Example4PrintsOnlyTheGenericLists()
        {
            // Only Contacts and ToDelete are expected, so the program must leave the web's other
            // lists out.
            Assert.Equal("Contacts\nToDelete\n", Host.Run(store, "Example4.exe"));
        }
    }
}
