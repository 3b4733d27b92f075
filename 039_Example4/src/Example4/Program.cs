/*
 * Connects to a SharePoint site through the client object model, prints the title of each generic
 * list, then waits for console input before disposing the context.
 */
using Microsoft.SharePoint.Client;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Example4
{
    class Program
    {
        static void Main(string[] args)
        {
            using (ClientContext cc = new ClientContext("http://intranet.example"))
            {
				Web web = cc.Web;
				var lists = cc.LoadQuery(
					web.Lists.Where(list => list.BaseType == BaseType.GenericList));
				// LoadQuery only queues the filtered request; this call sends it, and the lists
				// result is filled only afterwards.
				cc.ExecuteQuery();

                foreach (List list in lists)
				{
					Console.WriteLine(list.Title);
				}
				Console.Read();
            }
        }
    }
}
