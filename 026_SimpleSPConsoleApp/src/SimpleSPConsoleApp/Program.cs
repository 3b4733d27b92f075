/*
 * Opens the SharePoint site at a fixed URL, prints its web's title, then waits for a key before
 * disposing both.
 */
using System;
using Microsoft.SharePoint;
namespace SimpleSPConsoleApp
{
    class Program
    {
        static void Main(string[] args)
        {
            using (SPSite site = new SPSite("http://portal.example"))
            {
                using (SPWeb web = site.OpenWeb())
                {
                    Console.WriteLine(web.Title);
                    // Blocks until a key press, so the window stays open.
                    Console.ReadKey();
                }
            }
        }
    }
}
