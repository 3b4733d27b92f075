/*
 * Builds an HTML summary of the current SharePoint site and user when the page loads and places it
 * in a literal control.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using Microsoft.SharePoint.WebControls;

namespace DemoApplicationPage.Layouts.DemoApplicationPage
{
    public class SiteInfo : LayoutsPageBase
    {
        protected Literal LiteralInfo;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Takes the site from the request's SharePoint context, so the page reports whichever
            // site it was opened under.
            var curWeb = Microsoft.SharePoint.SPContext.Current.Web;
            var outcomeText = new StringBuilder();

            outcomeText.Append("Some random info. about the current site <BR/>");
            outcomeText.Append("<OL>");
            // Each value is HTML-encoded, so characters such as < in a name or URL show as text
            // rather than markup.
            outcomeText.AppendFormat("User Name: {0} <BR/>", HttpUtility.HtmlEncode(curWeb.CurrentUser.Name));
            outcomeText.AppendFormat("Url : {0} <BR/>", HttpUtility.HtmlEncode(curWeb.Url));
            outcomeText.AppendFormat("User Name: {0} <BR/>", HttpUtility.HtmlEncode(curWeb.CurrentUser.Name));
            outcomeText.AppendFormat("Site Master Url: {0} <BR/>", HttpUtility.HtmlEncode(curWeb.CustomMasterUrl));
            outcomeText.AppendFormat("System Master Url: {0} <BR/>", HttpUtility.HtmlEncode(curWeb.MasterUrl));
            outcomeText.Append("</OL>");
            // The literal writes the whole built string into the page in one assignment.
            this.LiteralInfo.Text = outcomeText.ToString();
        }
    }
}
