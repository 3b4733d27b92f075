/*
 * A SharePoint timer job that, on each run, adds an item titled with the current short time to the
 * Announcements list in the root web of its web application's first site collection.
 */
using System;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint;
namespace TimerJobDemo
{
    class TimerJobDemo : SPJobDefinition
    {
        /// <summary>
        /// Lock type None takes no lock, so the job may run on every server where it is scheduled.
        /// </summary>
        public TimerJobDemo(SPWebApplication webApp):base("TimerJobDemo",webApp,null,SPJobLockType.None)
        {
        }
        /// <summary>
        /// SharePoint needs this parameterless constructor to deserialize the stored job.
        /// </summary>
        public TimerJobDemo()
        {
        }
        public override string DisplayName
        {
            get
            {
                return "Timer Job Demo";
            }
        }
        public override string Description
        {
            get
            {
                return "Demonstrate timer job development process";
            }
        }
        public override void Execute(Guid targetInstanceId)
        {
            SPWebApplication webApp = this.Parent as SPWebApplication;
            // With no parent web application or no site collections, the run does nothing.
            if (webApp != null && webApp.Sites.Count !=0)
            {
                using (SPSite siteCollection = webApp.Sites[0])
                {
                    SPWeb site = siteCollection.RootWeb;
                    SPList jobList = site.Lists["Announcements"];
                    SPListItem item = jobList.AddItem();
                    item["Title"] = "New Announcement, creation time: " + DateTime.Now.ToShortTimeString();
                    item.Update();
                }

            }

        }
    }
}
