/*
 * Writes the titles of up to ten items, HTML-encoded and one per line, from lists across the
 * current request's site collection. An error writes its message instead, and the base rendering
 * runs afterwards in either case.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using System.Data;

namespace DataAccessDemo.AllListTitlesWebPart
{
    [ToolboxItemAttribute(false)]
    public class AllListTitlesWebPart : WebPart
    {
        protected override void Render(HtmlTextWriter writer)
        {
            try
            {
                SPSiteDataQuery spQuery = new SPSiteDataQuery();
                spQuery.ViewFields =
                         "<FieldRef Name='Title'/>";
                spQuery.Lists =
                         "<Lists BaseType='0' />";
                // Scope='SiteCollection' makes GetSiteData search every web in the collection, not
                // only the current one. The row limit of 10 caps the combined result, not each
                // list.
                spQuery.Webs =
                         "<Webs Scope='SiteCollection' />";
                spQuery.RowLimit = 10;

                DataTable dataTable = SPContext.Current.Web.GetSiteData(spQuery);
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        writer.Write(HttpUtility.HtmlEncode(Convert.ToString(row["Title"])) + "<br/>");
                    }
                }
            }
            catch (Exception ex)
            {
                writer.Write("An error occured:{0}", ex.Message);
            }
            base.Render(writer);
        }
    }
}
