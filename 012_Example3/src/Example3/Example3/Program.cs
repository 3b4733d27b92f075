using System;
using Microsoft.SharePoint.Client;
namespace Example3
{
    class Program
    {
        static void Main(string[] args)
        {
            using (var context = new ClientContext("http://sharepoint.example"))
            {
                var web = context.Web;
                List myList = web.Lists.GetByTitle("Books");
                context.Load(myList, x => x.Title);
                context.ExecuteQuery();
                Console.WriteLine(myList.Title);
                // Blocks until input arrives, so the printed title stays visible.
                Console.Read();
            }
        }
    }
}
