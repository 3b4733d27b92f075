/*
 * A SharePoint web part whose load step holds the request thread for five seconds before running
 * the base load handling.
 */
using System.ComponentModel;
using System;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using System.Web.UI.WebControls;
using System.Threading;

namespace DeveloperDashboardDemo.SimulateSlowWebPart
{
    [ToolboxItemAttribute(false)]
    public class SimulateSlowWebPart : WebPart
    {
        protected override void OnLoad(EventArgs e)
        {
            // Blocking here adds the full 5000 ms to each request that renders this part, before
            // base.OnLoad runs.
            Thread.Sleep(5000);
            base.OnLoad(e);
        }
    }
}
