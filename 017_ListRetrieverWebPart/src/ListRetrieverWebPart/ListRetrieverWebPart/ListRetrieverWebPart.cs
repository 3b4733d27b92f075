/*
 * Renders a SharePoint web's title followed by the titles of its direct subwebs, one per line, as
 * literal controls. CreateChildControls runs DisplayAllWebsElevatedSecurity under elevated
 * privileges, and that method reopens the current site and web by ID before reading titles.
 * DisplayAllLists and DisplayAllWebs work on an SPWeb the caller supplies and are not called by
 * CreateChildControls.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint;


namespace ListRetrieverWebPart.ListRetrieverWebPart
{
    /// <summary>
    /// Hides this web part from the designer toolbox.
    /// </summary>
    [ToolboxItemAttribute(false)]
    public class ListRetrieverWebPart : WebPart
    {
        protected override void CreateChildControls()
        {
            // elevated privileges
            SPSecurity.RunWithElevatedPrivileges(DisplayAllWebsElevatedSecurity);
        }

        public void DisplayAllLists(SPWeb web)
        {
            LiteralControl lit = new LiteralControl(web.Title + "<br/>");
            this.Controls.Add(lit);

            foreach (SPList list in web.Lists)
            {
                LiteralControl listcontrol = new LiteralControl(list.Title + "<br/>");
                this.Controls.Add(listcontrol);
            }
        }

        public void DisplayAllWebs(SPWeb web)
        {
            LiteralControl lit = new LiteralControl(web.Title + "<br/>");
            this.Controls.Add(lit);

            foreach (SPWeb subWeb in web.Webs)
            {
                LiteralControl subwebcontrol = new LiteralControl(subWeb.Title + "<br/>");
                this.Controls.Add(subwebcontrol);
                // Each subweb yielded by Webs is disposed once its title is read, while the
                // passed-in web stays owned by the caller.
                subWeb.Dispose();
            }
        }

        public void DisplayAllWebsElevatedSecurity()
        {
            // Only IDs are taken from the context, because its objects carry the user's identity;
            // a new SPSite built inside the elevated delegate runs with elevated rights.
            Guid siteId = SPContext.Current.Site.ID;
            Guid webId = SPContext.Current.Web.ID;

            using(SPSite site = new SPSite(siteId))
            {
            
                // Both using blocks dispose the objects created here, unlike the context's shared
                // objects.
                using (SPWeb currentWeb = site.OpenWeb(webId))
                {
                    LiteralControl lit = new LiteralControl(currentWeb.Title + "<br/>");
                    this.Controls.Add(lit);

                    foreach (SPWeb web in currentWeb.Webs)
                    {
                        LiteralControl subwebcontrol = new LiteralControl(web.Title + "<br/>");
                        this.Controls.Add(subwebcontrol);
                        web.Dispose();
                    }
                }
            }
        }

    }
}
