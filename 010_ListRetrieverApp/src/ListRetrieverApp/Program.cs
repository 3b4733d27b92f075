/*
 * Opens a SharePoint site collection at a fixed URL and prints the title of each list in its root
 * web to the console.
 */
using Microsoft.SharePoint;
using System;

namespace ListRetrieverApp
{
    class Program
    {
        static void Main(string[] args)
        {
            DisplayAllLists("http://YourSiteCollection");
        }

        public static void DisplayAllLists(string url)
        {
            // The using block disposes the SPSite when it ends, so the root web and its lists are
            // read only inside it.
            using (SPSite site = new SPSite(url))
            {
                SPWeb web = site.RootWeb;
                foreach (SPList list in web.Lists)
                {
                    Console.WriteLine(list.Title);
                }
            }
        }
    }
}
