/*
 * Grants a named site group a named permission level on the root web of a site collection, and
 * prints the message of any exception to the console.
 */
using System;
using Microsoft.SharePoint;

namespace SecurityObjectModelDemo {
    public class Program {
        static void Main(string[] args) {
            try {
                using (SPSite site = new SPSite("http://portal.example")) {
                    using (SPWeb web = site.OpenWeb()) {
                        SPRoleDefinition roleDefinition = web.RoleDefinitions["Test Role"];
                        SPGroup group = web.SiteGroups["Test Group"];
                        SPRoleAssignment roleAssignment =
                        new SPRoleAssignment(group);
                        // The binding is added before the assignment is attached to the web, so it
                        // is stored with it.
                        roleAssignment.RoleDefinitionBindings.Add(roleDefinition);
                        web.RoleAssignments.Add(roleAssignment);
                    }
                }
            }
            catch (Exception ex) {
                // Failed lookups also end here.
                Console.WriteLine("Error in app " + ex.Message);
            }
        }
    }
}
