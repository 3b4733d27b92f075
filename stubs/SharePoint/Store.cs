// Stand-in for SharePoint's configuration and content databases: one XML file, named by the
// environment variable SHAREPOINT_STORE, read when an object is opened and written back on every change.
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

[assembly: InternalsVisibleTo("HostEvents")]
[assembly: InternalsVisibleTo("WebFrontEnd")]

namespace Microsoft.SharePoint
{
    internal static class Store
    {
        internal static XDocument Load()
        {
            return XDocument.Load(Environment.GetEnvironmentVariable("SHAREPOINT_STORE"));
        }

        internal static void Save(XElement element)
        {
            element.Document.Save(Environment.GetEnvironmentVariable("SHAREPOINT_STORE"));
        }

        // Field values are attributes; a display name's spaces stand as _x0020_, as in its internal name.
        internal static string Get(XElement element, string name)
        {
            return (string)element.Attribute(name.Replace(" ", "_x0020_"));
        }

        internal static void Set(XElement element, string name, object value)
        {
            element.SetAttributeValue(name.Replace(" ", "_x0020_"), value == null ? null : value.ToString());
        }

        internal static XElement Site(Func<XElement, bool> match, string what)
        {
            XElement site = Load().Root.Elements("Site").FirstOrDefault(match);
            if (site == null)
            {
                throw new FileNotFoundException("The Web application at " + what + " could not be found.");
            }
            return site;
        }

        // The value part of a lookup value "ID;#Value".
        internal static string LookupValue(string value)
        {
            int at = value == null ? -1 : value.IndexOf(";#");
            return at < 0 ? value : value.Substring(at + 2);
        }
    }
}
