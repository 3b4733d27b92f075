using Microsoft.SharePoint;

namespace ListCreateDemo
{
    class Program
    {
        static void Main(string[] args)
        {
            using (SPSite site = new SPSite("http://sharepoint.example"))
            {
                // OpenWeb with no arguments opens the web the site URL points to; this using
                // disposes it before the site closes.
                using (SPWeb web = site.OpenWeb())
                {
                    // Creates a generic list with this title and description in that web.
                    web.Lists.Add("MyCustomList", "This list was created programmatically", SPListTemplateType.GenericList);
                }
            }
        }
    }
}
