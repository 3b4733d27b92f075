/*
 * Reads the "Books" list from a SharePoint site in one server round trip, then prints its first
 * field's internal name and its item count.
 */
using System;
using Microsoft.SharePoint.Client;

namespace Example2
{
    class Program
    {
        static void Main(string[] args)
        {
            using (ClientContext ctx = new ClientContext("http://sharepoint.example"))
            {
                Web curWeb = ctx.Web;
                List bookList = curWeb.Lists.GetByTitle("Books");
                // These loads are only queued; nothing is fetched until ExecuteQuery, so the
                // printed values must be read after it.
                ctx.Load(bookList.Fields);
                // Only ItemCount is requested for the list itself.
                ctx.Load(bookList, l => l.ItemCount);
                ctx.ExecuteQuery();
                Console.WriteLine(bookList.Fields[0].InternalName);
                Console.WriteLine(bookList.ItemCount);
                Console.Read();
            }
        }
    }
}
