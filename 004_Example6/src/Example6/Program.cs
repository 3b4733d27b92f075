/*
 * Sets the description of a SharePoint site, then of its "Books" list, printing each value; each
 * change is queued with Update and sent to the server only by the ExecuteQuery after it.
 */
using System;
using Microsoft.SharePoint.Client;

namespace Example6
{
    class Program
    {
        static void Main(string[] args)
        {
            using (var context = new ClientContext("http://sharepoint.example"))
            {
                var web = context.Web;

                // Set site properties
                web.Description = "Learn SharePoint Again";
                // Only queues the change; the server sees nothing until ExecuteQuery runs.
                web.Update();

                // Send command to server web to update
                context.ExecuteQuery();

                // Display the web's description
                Console.WriteLine(web.Description);
                // Pauses until console input arrives before the list update.
                Console.Read();

                // Update a list's properties
                var salesDocumentsLibrary = web.Lists.GetByTitle("Books");
                // GetByTitle makes no server call, so a missing list only shows up as an exception
                // from the ExecuteQuery below.
                salesDocumentsLibrary.Description = "Updated Description Again";
                salesDocumentsLibrary.Update();
                context.ExecuteQuery();
                Console.WriteLine(salesDocumentsLibrary.Description);
                Console.Read();
            }
        }
    }
}
