/*
 * On each page load, runs a full-text SQL search against a fixed site for items in the Technical
 * Resource scope whose TechnicalKeywords contain .NET. The relevant results are copied into a
 * DataTable and bound to the data list, and the site and query objects are disposed when the
 * search finishes.
 */
using System;
using System.Data;
using Microsoft.Office.Server.Search.Query;
using Microsoft.SharePoint;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SearchDemo.TechnicalResourceDisplayWebPart
{
    public class TechnicalResourceDisplayWebPartUserControl : UserControl
    {
        /// <summary>
        /// Rebound on every load, postbacks included, because Page_Load does not check IsPostBack.
        /// </summary>
        protected DataList dataList1;

        protected void Page_Load(object sender, EventArgs e)
        {
            GetTechnicalResource();
        }

        protected void GetTechnicalResource()
        {
            // Both using blocks dispose the query and site on exit, even if Execute throws.
            using (SPSite site = 
                        new SPSite("http://sharepoint.example"))
            using (FullTextSqlQuery fullTextQuery =
                        new FullTextSqlQuery(site))
            {                
                fullTextQuery.QueryText = @"
                SELECT 
                    Title,
                    Path,
                    TechnicalKeywords                    
                FROM SCOPE() 
                WHERE ""Scope""='Technical Resource' " +
                 "AND Contains(TechnicalKeywords,'.NET')";

                //result personalization
                fullTextQuery.ResultTypes = 
                     ResultType.RelevantResults;
                // At most 100 matches are returned; any beyond that are dropped.
                fullTextQuery.RowLimit = 100;
                // Near-duplicate results are kept rather than collapsed.
                fullTextQuery.TrimDuplicates = false;
                ResultTableCollection resultTables =
                               fullTextQuery.Execute();

                //add the resutls to a datatable object.
                //we will next populate the datalist 
                //with the datatable                                                   
                using (ResultTable relevantResults = 
                             resultTables[ResultType.RelevantResults])
                {
                    DataTable dt = new DataTable();
                    // The new table starts empty, so its columns come from the result schema:
                    // Title, Path and TechnicalKeywords.
                    dt.Load(relevantResults, 
                            LoadOption.OverwriteChanges );
                    dataList1.DataSource = dt;
                    dataList1.DataBind(); 
                }

            }            
        }        
    }
}
