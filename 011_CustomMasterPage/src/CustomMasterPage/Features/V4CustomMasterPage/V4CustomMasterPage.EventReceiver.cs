using System;
using System.Runtime.InteropServices;
using System.Web;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace CustomMasterPage.Features.V4CustomMasterPage
{
    /// <summary>
    /// This class handles events raised during feature activation.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("b02d91e0-0bb5-485a-91df-3972c2f5f916")]
    public class V4CustomMasterPageEventReceiver : SPFeatureReceiver
    {
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            // The feature must be web-scoped; under any other parent this cast yields null.
            SPWeb web = properties.Feature.Parent as SPWeb;
            // Site pages and system pages both switch to the same master.
            web.CustomMasterUrl = "/_catalogs/masterpage/v4Custom.master";
            web.MasterUrl = "/_catalogs/masterpage/v4Custom.master";
            // Without Update the new URLs are not saved.
            web.Update();

        }
    }
}
