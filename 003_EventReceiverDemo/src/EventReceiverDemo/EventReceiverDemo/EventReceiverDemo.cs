/*
 * Blocks every site deletion with an error and, once a new site is provisioned, records its title
 * in a tracker list on the root site and activates a feature on the new site.
 */
namespace EventReceiverDemo.EventReceiverDemo
{
    using System;
    using System.Security.Permissions;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Utilities;
    using Microsoft.SharePoint.Workflow;

    public class EventReceiverDemo : SPWebEventReceiver
    {
        public override void WebDeleting(SPWebEventProperties properties)
        {
            // The status and Cancel flag together stop the deletion and show ErrorMessage to the
            // user.
            properties.Status = SPEventReceiverStatus.CancelWithError;
            properties.ErrorMessage = "Site deletion is not Allowed.";
            properties.Cancel = true;
        }

        public override void WebProvisioned(SPWebEventProperties properties)
        {
            SPWeb currentWeb = properties.Web;
            SPWeb rootWeb = currentWeb.Site.RootWeb;
            // Trimming keeps the path valid: a root URL of "/" becomes "", giving
            // "/Lists/SiteProvisioningTracker" rather than "//Lists/…".
            SPList list = rootWeb.GetList(rootWeb.ServerRelativeUrl.TrimEnd('/') + "/Lists/SiteProvisioningTracker");
            SPListItem newItem = list.AddItem();
            newItem["Title"] = "Web Provisioned: " + properties.Web.Title;
            newItem.Update();

            // Activate a feature
            currentWeb.Features.Add(new Guid("{C5C61302-6296-4c9c-AD77-130B5AF56407}"));
            currentWeb.Update();
        }
    }
}
