/*
 * Renders, inside a SharePoint web part, one line per item of the current site's "Employees" list
 * whose Designation is "Manager": last name, title and department display text, HTML-encoded. A
 * failure while querying or writing shows the exception message instead, and base rendering
 * follows.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;


namespace DataAccessDemo.AllManagersWebPart
{
    [ToolboxItemAttribute(false)]
    public class AllManagersWebPart : WebPart
    {
        protected override void Render(HtmlTextWriter writer)
        {
            try
            {
                SPQuery query = new SPQuery();
                query.Query = @"<Where><Eq><FieldRef Name='Designation' /><Value Type='Text'>Manager</Value></Eq></Where>";
                // Only these columns are fetched; internal names encode spaces as _x0020_ and a
                // colon as _x003a_.
                query.ViewFields = @"<FieldRef Name='Last_x0020_Name' /><FieldRef Name='LinkTitle' /><FieldRef Name='Department_x0020_ID_x003a_Depart' />";
                // A missing "Employees" list makes this indexer throw, which the catch below turns
                // into the message.
                SPListItemCollection items = SPContext.Current.Web.Lists["Employees"].GetItems(query);
                if (items != null && items.Count > 0)
                {
                    foreach (SPListItem item in items)
                    {
                        // The raw lookup value combines an ID and text, and SPFieldLookupValue
                        // extracts just the display text.
                        writer.Write("{0} {1} {2}<br/>",
                            HttpUtility.HtmlEncode(Convert.ToString(item["Last_x0020_Name"])),
                            HttpUtility.HtmlEncode(Convert.ToString(item["LinkTitle"])),
                                        HttpUtility.HtmlEncode(new SPFieldLookupValue(Convert.ToString(item["Department_x0020_ID_x003a_Depart"])).LookupValue));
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
