/*
 * Checks the web front end over HTTP the way a browser does, with one server shared by all tests
 * in WebTests. WebFrontEnd starts the start script in its own session on a fresh store copy, polls
 * until the page answers, and signals the whole process group on dispose. Tests fetch pages with
 * Get, cut the web part markup out with Parts, and replay forms with PostBack, which carries the
 * last page's hidden fields so the server accepts the postback. Because store and server are
 * shared, a test that removes a list puts it back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
    // The web front end started by its start script on a copy of the seed store, for the whole class.
    public class WebFrontEnd : IDisposable
    {
        public const string Url = "http://127.0.0.1:8080";
        /// <summary>
        /// One store for the whole class: every test reads and edits this file while the server
        /// uses it.
        /// </summary>
        public readonly string Store = Host.NewStore();
        /// <summary>
        /// Three minutes covers slow pages such as the dashboard test, which takes at least ten
        /// seconds.
        /// </summary>
        public readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromMinutes(3) };
        private readonly Process process;

        public WebFrontEnd()
        {
            // setsid gives the script a new session and process group whose ID is this process's
            // ID, which Dispose uses to reach every child at once.
            process = Host.Start("setsid", "bash stubs/web/start.sh", Store);
            // Up to 240 tries half a second apart, about two minutes; a refused connection or an
            // error status surfaces from Wait as AggregateException.
            for (int i = 0; i < 240; i++)
            {
                try
                {
                    Client.GetStringAsync(Url + "/WebPartPage.aspx").Wait();
                    return;
                }
                catch (AggregateException)
                {
                    Thread.Sleep(500);
                }
            }
        }

        public void Dispose()
        {
            // The negative ID after -- sends TERM to the whole process group, so the server the
            // script started stops too; WaitForExit waits only for kill itself.
            Process.Start("kill", "-TERM -- -" + process.Id).WaitForExit();
        }
    }

    // The screens, over HTTP, as a browser sees them.
    public class WebTests : IClassFixture<WebFrontEnd>
    {
        private const string Page = "/WebPartPage.aspx?part=";
        /// <summary>
        /// The same bytes go with every upload and are compared with what the server serves back.
        /// </summary>
        private static readonly byte[] Picture = File.ReadAllBytes(Path.Combine(Host.Root, "stubs/data/upload.png"));
        private readonly WebFrontEnd web;

        public WebTests(WebFrontEnd web)
        {
            this.web = web;
        }

        private string Get(string path)
        {
            HttpResponseMessage response = web.Client.GetAsync(WebFrontEnd.Url + path).Result;
            // The status code is prefixed so a test can check it and the body in one string; error
            // statuses are returned rather than thrown.
            return (int)response.StatusCode + " " + response.Content.ReadAsStringAsync().Result;
        }

        // The web parts' own HTML.
        private string Parts(string html)
        {
            // Each match runs lazily, across lines, from a web part div up to but not including
            // the next hidden-fields div or script tag; joining the matches lets assertions ignore
            // the rest of the page.
            return string.Join("", Regex.Matches(html, "<div class=\"webpart\".*?(?=<div class=\"aspNetHidden\">|<script)", RegexOptions.Singleline).Cast<Match>().Select(m => m.Value));
        }

        // A postback of the page last returned, as the browser sends it, with a file when one is given.
        private string PostBack(string path, string html, Dictionary<string, string> fields, string fileField = null, string fileName = null)
        {
            MultipartFormDataContent form = new MultipartFormDataContent();
            // The pattern needs name, id and value in that order, as the server writes them;
            // hidden fields also given in fields are skipped so the caller's value wins.
            foreach (Match hidden in Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
            {
                if (!fields.ContainsKey(hidden.Groups[1].Value))
                {
                    form.Add(new StringContent(hidden.Groups[2].Value), hidden.Groups[1].Value);
                }
            }
            foreach (KeyValuePair<string, string> field in fields)
            {
                form.Add(new StringContent(field.Value), field.Key);
            }
            if (fileField != null)
            {
                form.Add(new ByteArrayContent(Picture), fileField, fileName);
            }
            HttpResponseMessage response = web.Client.PostAsync(WebFrontEnd.Url + path, form).Result;
            return (int)response.StatusCode + " " + response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// The value x serves where only the button name matters; some tests pass the caption
        /// instead.
        /// </summary>
        private Dictionary<string, string> Click(string button, string value = "x")
        {
            return new Dictionary<string, string> { { button, value } };
        }

        private Dictionary<string, string> ImageClick(string button)
        {
            // An image button posts its click coordinates as name.x and name.y rather than a
            // value.
            return new Dictionary<string, string> { { button + ".x", "1" }, { button + ".y", "1" } };
        }

        private XElement List(string title)
        {
            // Reads the shared store afresh, so it reflects what the server has written.
            return Host.List(Host.Load(web.Store), WebFrontEnd.Url, title);
        }

        [Fact]
        public void HelloWorldPartsShowTheirLabels()
        {
            Assert.Contains("<span>Hello World - My first sandboxed solution in SharePoint 2010</span>", Parts(Get(Page + "HelloWorldSandBoxed.HelloWorldWP.HelloWorldWP")));
            Assert.Contains("_lblHelloWorld\">Hello World", Parts(Get(Page + "HelloWorldFarm.HelloWorldVWP.HelloWorldVWP")));
        }

        [Fact]
        public void ExceptionThrowerShowsTheExceptionOnClick()
        {
            string path = Page + "ExceptionThrowerWebPart.ExceptionThrowerWebPart.ExceptionThrowerWebPart";
            string html = Get(path);
            Assert.Contains("value=\"Throw Exception\"", Parts(html));
            // The button name and caption as a browser posts them; the unhandled exception comes
            // back as a 500 page holding its type.
            string error = PostBack(path, html, Click("WebPart0$ctl00", "Throw Exception"));
            Assert.StartsWith("500 ", error);
            Assert.Contains("System.NotImplementedException", error);
        }

        [Fact]
        public void ConnectedPartsShowTheConfiguredPicture()
        {
            string path = Page + "ConnectedWebParts.ConfigurationProvider.ConfigurationProvider&part=ConnectedWebParts.ConfigurationConsumer.ConfigurationConsumer&PictureLibraryName=MyPictureLibrary&ImageFileName=";
            // Provider and consumer are two part parameters on one page. The picture appears only
            // when the file is in the library, and each missing setting prints its own prompt.
            string parts = Parts(Get(path + "forest.png"));
            Assert.Contains("Configured Picture Library:MyPictureLibrary<br/>Configured Image File:forest.png<br/>", parts);
            Assert.Contains("<img src=\"" + WebFrontEnd.Url + "/MyPictureLibrary/forest.png\" />", parts);
            Assert.DoesNotContain("<img", Parts(Get(path + "none.png")));
            Assert.Contains("Please configure a picture library<br/>Configured Image File:forest.png<br/></div>", Parts(Get(path.Replace("&PictureLibraryName=MyPictureLibrary", "") + "forest.png")));
            Assert.Contains("Please configure a picture library<br/>Please configure a image library<br/>", Parts(Get(Page + "ConnectedWebParts.ConfigurationProvider.ConfigurationProvider")));
        }

        [Fact]
        public void ImageViewerShowsTheLibrarysPictures()
        {
            string path = Page + "ImageViewerWebPart.ImageViewerWebPart.ImageViewerWebPart";
            string parts = Parts(Get(path + "&PictureLibraryName=MyPictureLibrary"));
            // Pictures appear in the library's item order, sunrise before forest.
            Assert.Contains("<img src=\"" + WebFrontEnd.Url + "/MyPictureLibrary/sunrise.png\" /><img src=\"" + WebFrontEnd.Url + "/MyPictureLibrary/forest.png\" />", parts);
            Assert.Contains("Please configure a picture library", Parts(Get(path)));
            Assert.Contains("List 'Nope' does not exist", Parts(Get(path + "&PictureLibraryName=Nope")));
            // The encoded space names the list Holiday Pictures, whose folder in the image path
            // has no space.
            Assert.Contains("<img src=\"" + WebFrontEnd.Url + "/HolidayPictures/beach.png\" />", Parts(Get(path + "&PictureLibraryName=Holiday%20Pictures")));
        }

        [Fact]
        public void ImageUploaderPutsTheFileInTheLibrary()
        {
            string path = Page + "ImageUploaderWebPart.ImageUploaderWebPart.ImageUploaderWebPart&PictureLibraryName=";
            // The item records a width of 2 for the uploaded picture, and the library serves back
            // exactly the bytes sent.
            Assert.Contains("<span>Upload Successful!</span>", PostBack(path + "Uploads", Get(path + "Uploads"), Click("WebPart0$ctl01", "Upload"), "WebPart0$ctl00", "part.png"));
            XElement item = List("Uploads").Elements("Item").Single(i => (string)i.Attribute("FileLeafRef") == "part.png");
            Assert.Equal("2", (string)item.Attribute("Picture_x0020_Width"));
            Assert.Equal(Picture, web.Client.GetByteArrayAsync(WebFrontEnd.Url + "/Uploads/part.png").Result);
            Assert.Contains("/Uploads/part.png", Parts(Get(Page + "ImageViewerWebPart.ImageViewerWebPart.ImageViewerWebPart&PictureLibraryName=Uploads")));
            // An unknown library gives a failure message inside the part rather than an error
            // page.
            Assert.Contains("<span>Upload Failed:The system cannot find the file specified. (Nope)</span>", PostBack(path + "Nope", Get(path + "Nope"), Click("WebPart0$ctl01", "Upload"), "WebPart0$ctl00", "part.png"));
        }

        [Fact]
        public void VisualImageUploaderPutsTheFileInTheLibrary()
        {
            string path = Page + "ImageUploaderVisualWebPart.ImageUploaderVisualWebPart&PictureLibraryName=";
            Assert.Contains("LabelUploadResult\">Upload Successful!", PostBack(path + "Uploads", Get(path + "Uploads"), Click("WebPart0$ctl00$ButtonUpload", "Upload"), "WebPart0$ctl00$FileUpload1", "visual.png"));
            Assert.Contains(List("Uploads").Elements("Item"), i => (string)i.Attribute("FileLeafRef") == "visual.png");
            // The Holiday Pictures upload is checked only through the store.
            PostBack(path + "Holiday%20Pictures", Get(path + "Holiday%20Pictures"), Click("WebPart0$ctl00$ButtonUpload", "Upload"), "WebPart0$ctl00$FileUpload1", "visual.png");
            Assert.Contains(List("Holiday Pictures").Elements("Item"), i => (string)i.Attribute("FileLeafRef") == "visual.png");
            Assert.Contains("LabelUploadResult\">Upload Failed:", PostBack(path + "Nope", Get(path + "Nope"), Click("WebPart0$ctl00$ButtonUpload", "Upload"), "WebPart0$ctl00$FileUpload1", "visual.png"));
        }

        [Fact]
        public void ControlDemoUploadsAndShowsThePicture()
        {
            const string path = "/_layouts/ImageUploaderUserControl/ControlDemo.aspx";
            // An application page, not a web part, so the control's field names carry no WebPart0
            // prefix.
            string html = PostBack(path, Get(path), Click("PictureUploader$ButtonUpload", "Upload"), "PictureUploader$FileUpload1", "demo.png");
            Assert.Contains("LabelUploadResult\">Upload Successful!", html);
            Assert.Contains("<img src=\"" + WebFrontEnd.Url + "/MyPictureLibrary/demo.png\" />", html);
            Assert.Contains(List("MyPictureLibrary").Elements("Item"), i => (string)i.Attribute("FileLeafRef") == "demo.png");
        }

        [Fact]
        public void ListRetrieverShowsTheWebAndItsSubwebs()
        {
            Assert.Contains(">Team Site<br/>Projects<br/>Archive<br/></div>", Parts(Get(Page + "ListRetrieverWebPart.ListRetrieverWebPart.ListRetrieverWebPart")));
        }

        [Fact]
        public void DashboardPartsTakeTheirTimeAndTrace()
        {
            Stopwatch watch = Stopwatch.StartNew();
            // The two parts together take at least ten seconds; the log line shows an operation
            // expected to take 2000 ms that took between 5000 and 5999 ms.
            Assert.StartsWith("200 ", Get(Page + "DeveloperDashboardDemo.DevDashBoardDemoPart.DevDashBoardDemoPart&part=DeveloperDashboardDemo.SimulateSlowWebPart.SimulateSlowWebPart"));
            Assert.True(watch.ElapsedMilliseconds >= 10000);
            Assert.Matches("Operation TimeConsumingOperation expected to take 2000ms time took 5[0-9]{3}ms time.", File.ReadAllText("/tmp/sharepoint-web/web.log"));
        }

        [Fact]
        public void TaskCreatorAddsTheTaskThroughTheRegisteredProxy()
        {
            string path = Page + "TaskCreatorSandboxedSolution.TaskCreatorSanboxedWebPart.TaskCreatorSanboxedWebPart";
            Dictionary<string, string> fields = new Dictionary<string, string> { { "WebPart0$ctl00", "Call Bob" }, { "WebPart0$ctl01", "About the budget" }, { "WebPart0$ctl02", "Creat Task" } };
            // Before the proxy feature is activated the call fails as not registered; HostEvents
            // then registers it in the same store the server reads.
            Assert.Contains("is not registered", PostBack(path, Get(path), fields));
            Host.Run(web.Store, "HostEvents.exe", "feature activated TaskCreatorProxy.Features.TaskCreatorProxyFeature.TaskCreatorProxyFeatureEventReceiver farm");
            Assert.Contains("<span>Task creation successful!</span>", PostBack(path, Get(path), fields));
            XElement task = List("Tasks").Elements("Item").Single(i => (string)i.Attribute("Title") == "Call Bob");
            Assert.Equal("About the budget", (string)task.Attribute("Description"));
            // Kept so the finally block can add the list back under the web, letting other tests
            // on the shared store find it after this test removes it.
            XElement tasks = List("Tasks");
            Host.Edit(web.Store, store => Host.List(store, WebFrontEnd.Url, "Tasks").Remove());
            try
            {
                Assert.Contains("<span>Task creation failed!</span>", PostBack(path, Get(path), fields));
            }
            finally
            {
                Host.Edit(web.Store, store => Host.Web(store, WebFrontEnd.Url).Add(tasks));
            }
        }

        [Fact]
        public void SiteInfoShowsTheUserUrlAndMasterPages()
        {
            string html = Get("/_layouts/DemoApplicationPage/SiteInfo.aspx");
            // The seed store holds the v4 master pages; HostEventTests change them only in their
            // own store copies.
            Assert.Contains("User Name: Administrator <BR/>Url : " + WebFrontEnd.Url + " <BR/>", html);
            Assert.Contains("Site Master Url: /_catalogs/masterpage/v4.master <BR/>System Master Url: /_catalogs/masterpage/v4.master", html);
        }

        [Fact]
        public void OtherPagesAndControlsLoad()
        {
            Assert.StartsWith("200 ", Get(Page + "SPDisposeCheckDemo.WebPartWithMemoryLeak.WebPartWithMemoryLeak"));
            Assert.Contains("Delegate control demo", Get("/WebPartPage.aspx?control=~/_CONTROLTEMPLATES/CustomMasterPage/DelegateControlDemo.ascx"));
            Assert.Contains("Solution Validation Error", Get("/_layouts/CustomSolutionValidator/CustomValidationError.aspx"));
        }

        [Fact]
        public void AllListTitlesShowsTenGenericListItems()
        {
            string parts = Parts(Get(Page + "DataAccessDemo.AllListTitlesWebPart.AllListTitlesWebPart"));
            // Ten line breaks mean ten titles; items such as Budget or sunrise must not appear.
            Assert.Equal(10, Regex.Matches(parts, "<br/>").Count);
            Assert.Contains(">Welcome to the team site<br/>Home loan<br/>", parts);
            Assert.DoesNotContain("Budget", parts);
            Assert.DoesNotContain("sunrise", parts);
            Assert.DoesNotContain("Launch", parts);
        }

        [Fact]
        public void EmployeePartsFilterAndJoin()
        {
            string managers = Parts(Get(Page + "DataAccessDemo.AllManagersWebPart.AllManagersWebPart"));
            // Each line is a name, a job title and a third column; after Employees is removed,
            // both parts print the error in place of rows.
            Assert.Contains(">Adams Lead Engineer Engineering<br/>Clark Sales Head Sales<br/></div>", managers);
            string northWing = Parts(Get(Page + "DataAccessDemo.NorthWingEmployeesWebPart.NorthWingEmployeesWebPart"));
            Assert.Contains(">Adams Lead Engineer North Wing<br/>Baker Developer North Wing<br/></div>", northWing);
            XElement employees = List("Employees");
            Host.Edit(web.Store, store => Host.List(store, WebFrontEnd.Url, "Employees").Remove());
            try
            {
                Assert.Contains("An error occured:List 'Employees' does not exist", Parts(Get(Page + "DataAccessDemo.AllManagersWebPart.AllManagersWebPart")));
                Assert.Contains("An error occured:List 'Employees' does not exist", Parts(Get(Page + "DataAccessDemo.NorthWingEmployeesWebPart.NorthWingEmployeesWebPart")));
            }
            finally
            {
                Host.Edit(web.Store, store => Host.Web(store, WebFrontEnd.Url).Add(employees));
            }
        }

        [Fact]
        public void TechnicalResourcesShowsTheScopesDotNetResults()
        {
            string parts = Parts(Get(Page + "SearchDemo.TechnicalResourceDisplayWebPart.TechnicalResourceDisplayWebPart"));
            Assert.Contains(">CLR via C#</a> http://sharepoint.example/Lists/TechnicalResources/1_.000", parts);
            // Only some of the search results are shown; the Java and news entries are left out.
            Assert.DoesNotContain("Java", parts);
            Assert.DoesNotContain("ASP.NET news", parts);
        }

        [Fact]
        public void SlideShowStepsThroughThePictures()
        {
            string path = Page + "SlideShowWebPart.SlideShowWebPart.SlideShowWebPart";
            Assert.Contains("Please configure a value greate than 0 for timer<br/>Please configure a picture library<br/>", Parts(Get(path)));
            path += "&PictureLibraryName=MyPictureLibrary&TimerInterval=3000";
            // Pulls the slide image's file name and style into one string, such as sunrise.png
            // height:150px;width:200px; for the first slide.
            Func<string, string> image = html => Regex.Match(html, "_Image1\" src=\"[^\"]*/([^/\"]+)\" style=\"([^\"]+)\"").Groups.Cast<Group>().Skip(1).Aggregate("", (a, g) => a + g.Value + " ");
            string page = Get(path);
            Assert.Equal("sunrise.png height:150px;width:200px; ", image(page));
            Assert.Contains("\"enabled\":true,\"interval\":3000", page);
            // Back from the first picture wraps round to the library's last item.
            page = PostBack(path, page, ImageClick("WebPart0$ctl00$ImageButtonBack"));
            Assert.StartsWith((string)List("MyPictureLibrary").Elements("Item").Last().Attribute("FileLeafRef") + " ", image(page));
            page = PostBack(path, page, ImageClick("WebPart0$ctl00$ImageButtonNext"));
            Assert.Equal("sunrise.png height:150px;width:200px; ", image(page));
            // Posting the timer as __EVENTTARGET stands for a tick: it moves one picture on, shown
            // at forest's own size.
            page = PostBack(path, page, new Dictionary<string, string> { { "__EVENTTARGET", "WebPart0$ctl00$ImageTransitionTimer" } });
            Assert.Equal("forest.png height:100px;width:150px; ", image(page));
            // Play/pause swaps the button image and the timer's enabled flag; a second click
            // restores both.
            page = PostBack(path, page, ImageClick("WebPart0$ctl00$ImageButtonPlayPause"));
            Assert.Contains("ImageButtonPlayPause\" src=\"_layouts/images/SlideShowWebPart/play.jpg\"", page);
            Assert.Contains("\"enabled\":false", page);
            page = PostBack(path, page, ImageClick("WebPart0$ctl00$ImageButtonPlayPause"));
            Assert.Contains("ImageButtonPlayPause\" src=\"_layouts/images/SlideShowWebPart/pause.jpg\"", page);
            Assert.Contains("\"enabled\":true", page);
        }

        [Fact]
        public void CountryFieldEditsAndShowsTheCountry()
        {
            const string path = "/ItemForm.aspx?List=Countries&ID=1&Mode=Edit";
            string form = Get(path);
            // Nine options in the edit form, with the stored value Canada selected.
            Assert.Equal(9, Regex.Matches(form, "<option ").Count);
            Assert.Contains("<option selected=\"selected\" value=\"Canada\">", form);
            // Saving writes India to the store; display mode then shows text with no drop-down.
            PostBack(path, form, new Dictionary<string, string> { { "Country$ctl00$countryDropDownList", "India" }, { "Save", "Save" } });
            Assert.Equal("India", (string)List("Countries").Element("Item").Attribute("Country"));
            string display = Get("/ItemForm.aspx?List=Countries&ID=1&Mode=Display");
            Assert.Contains("Country: India", display);
            Assert.DoesNotContain("<select", display);
        }
    }
}
