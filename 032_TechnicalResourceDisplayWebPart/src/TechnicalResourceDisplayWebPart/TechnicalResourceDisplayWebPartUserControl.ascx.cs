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
        protected DataList dataList1;

        protected void Page_Load(object sender, EventArgs e)
        {
            GetTechnicalResource();
        }

        protected void GetTechnicalResource()
        {
            using (SPSite sps = 
                        new SPSite("http://sharepoint.example"))
            using (FullTextSqlQuery keywordQuery =
                        new FullTextSqlQuery(sps))
            {                
                keywordQuery.QueryText = @"
                SELECT 
                    Title,
                    Path,
                    TechnicalKeywords                    
                FROM SCOPE() 
                WHERE ""Scope""='Technical Resource' " +
                 "AND Contains(TechnicalKeywords,'.NET')";

                //result personalization
                keywordQuery.ResultTypes = 
                     ResultType.RelevantResults;
                keywordQuery.RowLimit = 100;
                keywordQuery.TrimDuplicates = false;
                ResultTableCollection rtc =
                               keywordQuery.Execute();

                //add the resutls to a datatable object.
                //we will next populate the datalist 
                //with the datatable                                                   
                using (ResultTable relevantResults = 
                             rtc[ResultType.RelevantResults])
                {
                    DataTable dt = new DataTable();
                    dt.Load(relevantResults, 
                            LoadOption.OverwriteChanges );
                    dataList1.DataSource = dt;
                    dataList1.DataBind(); 
                }

            }            
        }        
    }
}
