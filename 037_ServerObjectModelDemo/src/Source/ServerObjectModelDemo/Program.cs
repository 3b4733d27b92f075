/*
 * Connects to a SharePoint farm through its configuration database, then prints the display name
 * of each server, followed by the name and type name of each service, to the console.
 */
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.Administration;

namespace ServerSideOMDemo
{
    class Program
    {
        static void Main(string[] args)
        {
            // Integrated Security=SSPI means the farm is opened with the running Windows account's
            // credentials.
            SPFarm farm = SPFarm.Open("Data Source=localhost\\sharepoint;Initial Catalog=SharePoint_Config;Integrated Security=SSPI");
            ListAllServersAndServices(farm);
        }

        public static void ListAllServersAndServices(SPFarm farm)
        {
            Console.WriteLine("***All Servers***");
            foreach (SPServer server in farm.Servers)
            {
                Console.WriteLine(server.DisplayName);
            }

            Console.WriteLine("***All Services***");
            foreach (SPService service in farm.Services)
            {
                // Name and type name are separated by a single space on one line.
                Console.WriteLine("{0} {1}", service.Name, service.TypeName);
            }
        }
    }
}
