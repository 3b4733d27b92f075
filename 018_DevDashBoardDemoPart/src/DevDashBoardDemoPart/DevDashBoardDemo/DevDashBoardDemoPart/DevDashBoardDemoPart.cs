/*
 * A SharePoint web part that, while building its child controls, runs a five-second blocking call
 * inside a monitored scope and measures it with an execution-time counter. When the measured time
 * passes the counter's limit, it adds a trace message to that scope.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Serialization;

using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;


namespace DeveloperDashboardDemo.DevDashBoardDemoPart
{
    [ToolboxItemAttribute(false)]
    public class DevDashBoardDemoPart : WebPart
    {
        protected override void CreateChildControls()
        {
            // The 2000 given here is what MaximumValue reports in the trace message below.
            SPExecutionTimeCounter timeCounter = new SPExecutionTimeCounter(2000);
            
            using (SPMonitoredScope monitoredScope = new SPMonitoredScope("My Monitored Scope", 2000, timeCounter))
            {
                TimeConsumingOperation();

                // The 5000 ms sleep exceeds the 2000 limit, so the message reads roughly "expected
                // to take 2000ms time took 5000ms time."
                if (timeCounter.ValueIsExcessive)
                {
                    string traceMessage = string.Format("Operation TimeConsumingOperation expected to take {0}ms time took {1}ms time.", timeCounter.MaximumValue, timeCounter.Value);
                    // Called inside the using block, so the data is added while the scope is still
                    // open.
                    SPCriticalTraceCounter.AddDataToScope(1, "Performance Monitoring", 1, traceMessage);
                }
            }
        }


        void UsingDisposedObject()
        {
            SPList list = null;
            using(SPSite site = new SPSite("http://portal.example"))
            {
                using (SPWeb web = site.RootWeb)
                {
                    list = site.RootWeb.Lists[0];
                }
            }

            string title = list.Title;
        }

        void TimeConsumingOperation()
        {
            // Blocks the request thread for five seconds.
            System.Threading.Thread.Sleep(5000);
        }

        void TooManySPRequestAllocations()
        {
            // Each of the 100 passes opens a new site object and reads its web count.
            for (int i = 1; i <= 100; i++)
            {
                SPSite site = new SPSite("http://portal.example");
                int webCount = site.AllWebs.Count;
           }
        }
    }
}
