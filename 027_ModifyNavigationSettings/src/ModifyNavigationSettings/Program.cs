/*
 * Opens the web at a fixed portal URL and appends an external link to the end of its top
 * navigation bar.
 */
using System;
using Microsoft.SharePoint.Navigation;
using Microsoft.SharePoint;

namespace ModifyNavigationSettings
{
    class Program
    {
        static void Main(string[] args)
        {
            // Both using blocks dispose the site and web on exit.
            using (SPSite site = new SPSite("http://portal.example"))
            {
                using (SPWeb web = site.OpenWeb())
                {
                    Console.WriteLine("Adding Bing.com to the top navigation menu");
                    // The third argument marks the node as external, so its URL is used as an
                    // absolute address.
                    SPNavigationNode Bing = new SPNavigationNode("Bing1.com", "http://www.bing1.com", true);
                    web.Navigation.TopNavigationBar.AddAsLast(Bing);
                    web.Update();
                }
            }
        }
    }
}
