/*
 * Web part that opens a site collection and its web while building child controls, but adds no
 * controls.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;


namespace SPDisposeCheckDemo.WebPartWithMemoryLeak
{
    [ToolboxItemAttribute(false)]
    public class WebPartWithMemoryLeak : WebPart
    {
        protected override void CreateChildControls()
        {
            SPSite curSite = new SPSite("http://YourSiteCollection");
            // With no arguments, OpenWeb opens the web at the URL passed to SPSite.
            SPWeb curWeb = curSite.OpenWeb();
        }
    }
}
