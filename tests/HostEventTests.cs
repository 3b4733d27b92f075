/*
 * Drives the HostEvents program through Host.Run with event commands, then checks the effect in a
 * store copy or in the printed output. xUnit constructs a test class anew for each test, so every
 * test gets its own store from the field initializer. A feature is activated and later deactivated
 * by a second Raise on the same store, and some tests edit the store between calls to force a
 * failure. ContactTypeServiceTests starts the SqlServer program as a child process and waits until
 * its port accepts connections before issuing bcs commands.
 */
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
    // The handlers that SharePoint runs on its own, raised by the host-events program.
    public class HostEventTests
    {
        /// <summary>
        /// Site Url as stored in the seed; Host.Web and Host.List match sites by this exact string.
        /// </summary>
        private const string Team = "http://127.0.0.1:8080";
        private readonly string store = Host.NewStore();

        /// <summary>
        /// A nonzero exitCode makes Run assert that the program failed; its output then carries the
        /// exception text.
        /// </summary>
        private string Raise(string arguments, int exitCode = 0)
        {
            return Host.Run(store, "HostEvents.exe", arguments, exitCode);
        }

        /// <summary>
        /// Reloads the file on each access, so a read after Raise sees what the child wrote.
        /// </summary>
        private XElement Farm { get { return Host.Load(store).Root.Element("Farm"); } }

        [Fact]
        public void CustomMasterPageSetsBothMasterUrls()
        {
            // Command form: event kind, receiver type name, scope and, for web scope, the site
            // Url.
            Raise("feature activated CustomMasterPage.Features.V4CustomMasterPage.V4CustomMasterPageEventReceiver web " + Team);
            XElement web = Host.Web(Host.Load(store), Team);
            Assert.Equal("/_catalogs/masterpage/v4Custom.master", (string)web.Attribute("MasterUrl"));
            Assert.Equal("/_catalogs/masterpage/v4Custom.master", (string)web.Attribute("CustomMasterUrl"));
        }

        [Fact]
        public void ModifyingWebConfigAddsAndRemovesTheSiteMapProvider()
        {
            const string receiver = "ModifyingWebConfig.Features.ModifyingWebConfigFeature.ModifyingWebConfigFeatureEventReceiver";
            Raise("feature activated " + receiver + " webapp");
            XElement service = Farm.Element("WebService");
            Assert.Equal("ec40b167-00a1-45d9-82ec-903804662f4d", (string)service.Element("WebConfigModification").Attribute("Owner"));
            Assert.Equal("CustomSiteMapProvider1", (string)service.Element("WebConfig").Descendants("providers").Single().Element("add").Attribute("name"));
            // Deactivating on the same store must drop the modification record and empty the
            // providers element, which Single still finds afterwards.
            Raise("feature deactivating " + receiver + " webapp");
            service = Farm.Element("WebService");
            Assert.Null(service.Element("WebConfigModification"));
            Assert.Empty(service.Element("WebConfig").Descendants("providers").Single().Elements());
        }

        [Fact]
        public void TimerJobIsRegisteredRunAndDeleted()
        {
            const string receiver = "TimerJobDemo.Features.TimerJobDemo_Feature.TimerJobDemo_FeatureEventReceiver";
            Raise("feature activated " + receiver + " webapp");
            XElement job = Farm.Element("WebApplication").Element("JobDefinition");
            Assert.Equal("TimerJobDemo", (string)job.Attribute("Name"));
            Assert.Equal("every 5 minutes between 0 and 59", (string)job.Attribute("Schedule"));
            // The timer command runs the registered job and prints its name; the job's new
            // Announcements item is read as the last Item, so seeded items do not matter.
            Assert.Contains("Job run: Timer Job Demo", Raise("timer"));
            Assert.StartsWith("New Announcement, creation time: ", (string)Host.List(Host.Load(store), Team, "Announcements").Elements("Item").Last().Attribute("Title"));
            Raise("feature deactivating " + receiver + " webapp");
            Assert.Null(Farm.Element("WebApplication").Element("JobDefinition"));
        }

        [Fact]
        public void TimerJobFailsOnAnUnknownListTitle()
        {
            Raise("feature activated TimerJobDemo.Features.TimerJobDemo_Feature.TimerJobDemo_FeatureEventReceiver webapp");
            // With the list removed before the timer runs, the job's lookup throws, and the
            // uncaught exception gives exit code 1.
            Host.Edit(store, doc => Host.List(doc, Team, "Announcements").Remove());
            Assert.Contains("System.ArgumentException: List 'Announcements' does not exist", Raise("timer", 1));
        }

        [Fact]
        public void SolutionValidatorRefusesFailValidationPackagesWhileRegistered()
        {
            const string receiver = "CustomSolutionValidator.Features.Feature1.Feature1EventReceiver";
            Raise("feature activated " + receiver + " farm");
            Assert.Equal("45861a3a-71fb-438c-9b60-da57de2f94ed", (string)Farm.Element("UserCodeService").Element("SolutionValidator").Attribute("Id"));
            // While the validator is registered, a package named FailValidation.wsp is refused
            // with exit 1 and a message holding the error page path, and another name passes.
            Assert.Contains("Sorry, your solution failed Validation. /_layouts/CustomSolutionValidator/CustomValidationError.aspx", Raise("solution FailValidation.wsp Demo.dll", 1));
            Assert.Contains("Solution valid: Demo.wsp", Raise("solution Demo.wsp Demo.dll"));
            Raise("feature deactivating " + receiver + " farm");
            Assert.Null(Farm.Element("UserCodeService").Element("SolutionValidator"));
            // After deactivation the same package passes, so the refusal came only from the
            // registered validator.
            Assert.Contains("Solution valid: FailValidation.wsp", Raise("solution FailValidation.wsp"));
        }

        [Fact]
        public void TaskCreatorProxyRegistersItsOperationType()
        {
            Raise("feature activated TaskCreatorProxy.Features.TaskCreatorProxyFeature.TaskCreatorProxyFeatureEventReceiver farm");
            XElement type = Farm.Element("UserCodeService").Element("ProxyOperationType");
            Assert.Equal("TaskCreatorProxy.TaskCreationOperation", (string)type.Attribute("TypeName"));
            // Only the prefix is checked, so the test does not depend on the assembly's version.
            Assert.StartsWith("Parts, Version=", (string)type.Attribute("AssemblyName"));
        }

        [Fact]
        public void WebDeletingIsRefusedAndWebProvisionedIsTracked()
        {
            const string receiver = "EventReceiverDemo.EventReceiverDemo.EventReceiverDemo";
            // Deleting is refused with exit 1; the assertion after it checks that the archive
            // subweb is still in the store.
            Assert.Contains("Site deletion is not Allowed.", Raise("web deleting " + receiver + " " + Team + " archive", 1));
            // The quotes keep News Room together as one argument.
            Raise("web provisioned " + receiver + " " + Team + " news \"News Room\"");
            XDocument doc = Host.Load(store);
            Assert.Contains(Host.Web(doc, Team).Elements("Web"), w => (string)w.Attribute("Name") == "archive");
            Assert.Equal("Web Provisioned: News Room", (string)Host.List(doc, Team, "SiteProvisioningTracker").Element("Item").Attribute("Title"));
            XElement news = Host.Web(doc, Team).Elements("Web").Single(w => (string)w.Attribute("Name") == "news");
            Assert.Equal("c5c61302-6296-4c9c-ad77-130b5af56407", (string)news.Element("Feature").Attribute("ID"));
        }

        [Fact]
        public void WebProvisionedIsTrackedUnderAManagedPath()
        {
            // Gives the site a Url with a path, so the receiver has to resolve the web by that
            // longer Url.
            Host.Edit(store, doc => Host.Web(doc, Team).Parent.SetAttributeValue("Url", Team + "/sites/team"));
            Raise("web provisioned EventReceiverDemo.EventReceiverDemo.EventReceiverDemo " + Team + "/sites/team news News");
            Assert.Equal("Web Provisioned: News", (string)Host.List(Host.Load(store), Team + "/sites/team", "SiteProvisioningTracker").Element("Item").Attribute("Title"));
        }

        [Fact]
        public void PresentationItemsKeepTheirHistory()
        {
            const string receiver = "PresentationsListEvents.PresentationsListEventsReceiver.PresentationsListEventsReceiver";
            Raise("item added " + receiver + " " + Team + " Presentations Title=Intro ViewerComments=Great");
            XElement item = Host.List(Host.Load(store), Team, "Presentations").Element("Item");
            string first = (string)item.Attribute("History");
            // One history entry is time, user, title and comments, each line ending in a newline;
            // ViewerComments is emptied once folded into History.
            Assert.Matches("^Time:[0-9T:-]+ \n User: Administrator\n Title:Intro\n Comments:Great\n$", first);
            Assert.Equal("", (string)item.Attribute("ViewerComments"));
            Raise("item updated " + receiver + " " + Team + " Presentations 1 ViewerComments=Again");
            item = Host.List(Host.Load(store), Team, "Presentations").Element("Item");
            // An update puts the new entry first and keeps the earlier History after a blank line.
            Assert.EndsWith(" \n User: Administrator\n Title:Intro\n Comments:Again\n\n " + first, (string)item.Attribute("History"));
            // The same receiver on a list other than Presentations leaves the item's fields as
            // given.
            Raise("item added " + receiver + " " + Team + " Tasks Title=Other ViewerComments=Kept");
            item = Host.List(Host.Load(store), Team, "Tasks").Element("Item");
            Assert.Null(item.Attribute("History"));
            Assert.Equal("Kept", (string)item.Attribute("ViewerComments"));
        }

        [Fact]
        public void LoanWithinTenTimesTheSalaryIsApproved()
        {
            // Item 1 is within ten times its salary, so the workflow approves it and creates no
            // task.
            Raise("workflow ComplexCalcWF.Workflow1.Workflow1 " + Team + " Loans 1 Administrator");
            XDocument doc = Host.Load(store);
            Assert.Equal("Approved", (string)Host.List(doc, Team, "Loans").Element("Item").Attribute("LoanStatus"));
            Assert.Empty(Host.List(doc, Team, "Tasks").Elements("Item"));
        }

        [Fact]
        public void LoanOverTenTimesTheSalaryNeedsATask()
        {
            // Item 2 asks 55000 on a salary of 5000, eleven times, so it stays Pending and a task
            // is assigned to the user who started the workflow.
            Raise("workflow ComplexCalcWF.Workflow1.Workflow1 " + Team + " Loans 2 Administrator");
            XDocument doc = Host.Load(store);
            Assert.Equal("Pending", (string)Host.List(doc, Team, "Loans").Elements("Item").Last().Attribute("LoanStatus"));
            XElement task = Host.List(doc, Team, "Tasks").Element("Item");
            Assert.Equal("Loan requires additional Approval", (string)task.Attribute("Title"));
            Assert.Contains("Loan amount = 55000,", (string)task.Attribute("Description"));
            Assert.Contains("Salary = 5000", (string)task.Attribute("Description"));
            Assert.Equal("Administrator", (string)task.Attribute("AssignedTo"));
        }

        [Fact]
        public void CalculatorAllowsUpToTenTimesTheSalary()
        {
            // Bounds: 50000 is exactly ten times 5000 and passes, 50001 does not, and a salary of
            // 0 refuses even 1000.
            Assert.True(CalculatorComponent.LoanEligibilityCalculator.IsEligible(5000, 50000));
            Assert.False(CalculatorComponent.LoanEligibilityCalculator.IsEligible(5000, 50001));
            Assert.False(CalculatorComponent.LoanEligibilityCalculator.IsEligible(0, 1000));
        }
    }

    // The BCS ContactType service through the SQL Server stand-in.
    public class ContactTypeServiceTests
    {
        private readonly string store = Host.NewStore();

        [Fact]
        public void ReadListAndReadItemAnswerFromTheDatabase()
        {
            // The server runs with the same store variable; the finally block kills it whatever
            // the assertions do.
            using (Process server = Host.Start("mono", "\"" + System.IO.Path.Combine(Host.Bin, "SqlServer.exe") + "\"", store))
            {
                try
                {
                    // Polls up to 100 times, 200 ms apart, about 20 seconds; if the port never
                    // opens, the bcs calls below fail on their own.
                    for (int i = 0; i < 100 && !Listening(); i++)
                    {
                        Thread.Sleep(200);
                    }
                    string list = Host.Run(store, "HostEvents.exe", "bcs list");
                    // Twenty rows, one per line, each an ID, a title and an ISO date.
                    Assert.Equal(20, list.Trim().Split('\n').Length);
                    Assert.StartsWith("1 Accounting Manager 2002-06-01T00:00:00\n2 Assistant Sales Agent ", list);
                    Assert.Equal("19 Sales Manager 2002-06-01T00:00:00\n", Host.Run(store, "HostEvents.exe", "bcs item 19"));
                    // An unknown ID prints none rather than failing.
                    Assert.Equal("none\n", Host.Run(store, "HostEvents.exe", "bcs item 99"));
                }
                finally
                {
                    server.Kill();
                }
            }
        }

        [Fact]
        public void WithoutTheServerTheSqlExceptionReachesTheCaller()
        {
            // With no server listening, the SqlException is not caught by the program, so exit
            // code 1 is expected.
            Assert.Contains("System.Data.SqlClient.SqlException", Host.Run(store, "HostEvents.exe", "bcs list", 1));
        }

        private static bool Listening()
        {
            try
            {
                // A connection that opens shows the port is accepting; the using block closes it
                // at once.
                using (new TcpClient("127.0.0.1", 1433))
                {
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }
}
