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
    [ToolboxItemAttribute(false)]
    public class ListRetrieverWebPart : WebPart
    {
        protected override void CreateChildControls()
        {
            // site and webs
            SPWeb CurrentWeb = SPContext.Current.Web;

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

            foreach (SPWeb SPweb in web.Webs)
            {
                LiteralControl subwebcontrol = new LiteralControl(SPweb.Title + "<br/>");
                this.Controls.Add(subwebcontrol);
                SPweb.Dispose();
            }
        }

        public void DisplayAllWebsElevatedSecurity()
        {
            Guid SPsiteguid = SPContext.Current.Site.ID;
            Guid SPwebGuid = SPContext.Current.Web.ID;

            using(SPSite site = new SPSite(SPsiteguid))
            {
            
                using (SPWeb tweb = site.OpenWeb(SPwebGuid))
                {
                    LiteralControl lit = new LiteralControl(tweb.Title + "<br/>");
                    this.Controls.Add(lit);

                    foreach (SPWeb web in tweb.Webs)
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
