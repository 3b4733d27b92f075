/*
 * Deletes the list titled ToDelete from the site through the SharePoint client object model.
 */
using Microsoft.SharePoint.Client;

namespace Example7
{
    class Program
    {
        static void Main(string[] args)
        {
            using (var client = new ClientContext("http://intranet.example"))
            {
                var web = client.Web;
                var list = web.Lists.GetByTitle("ToDelete");
                list.DeleteObject();
                // The list lookup and the delete are only queued until here, where they go to the
                // server as one batch.
                client.ExecuteQuery();
            }
        }
    }
}
