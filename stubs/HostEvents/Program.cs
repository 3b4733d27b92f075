// Stand-in for SharePoint's own work: one command per kind of event that the project's code handles.
//   feature activated|deactivating <receiver type> web <site url> | webapp | farm
//   web provisioned <receiver type> <site url> <name> <title>
//   web deleting <receiver type> <site url> <name>
//   item added <receiver type> <site url> <list title> Field=Value...
//   item updated <receiver type> <site url> <list title> <item id> Field=Value...
//   timer
//   solution <package location> [assembly...]
//   workflow <workflow type> <site url> <list title> <item id> <originator>
//   bcs list | bcs item <id>
using System;
using System.Linq;
using System.Workflow.Activities;
using System.Xml.Linq;
using BCSDemo.BdcContactType;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.UserCode;
using Microsoft.SharePoint.Workflow;

namespace HostEvents
{
    public class Program
    {
        public static int Main(string[] args)
        {
            switch (args[0])
            {
                case "feature": return Feature(args);
                case "web": return Web(args);
                case "item": return Item(args);
                case "timer": return Timer();
                case "solution": return Solution(args);
                case "workflow": return Workflow(args);
                case "bcs": return Bcs(args);
            }
            Console.Error.WriteLine("Unknown command: " + args[0]);
            return 2;
        }

        private static T Create<T>(string typeName)
        {
            return (T)Activator.CreateInstance(Type.GetType(typeName + ", Parts", true), true);
        }

        private static int Feature(string[] args)
        {
            SPFeatureReceiver receiver = Create<SPFeatureReceiver>(args[2]);
            SPFarm farm = SPFarm.Open(null);
            object parent = args[3] == "web" ? new SPSite(args[4]).RootWeb : args[3] == "webapp" ? new SPWebApplication(farm.El.Element("WebApplication")) : (object)farm;
            // The feature's ID here is the receiver type's GUID, whereas SharePoint takes a
            // feature's ID from the feature's definition, not from its receiver class.
            SPFeatureReceiverProperties properties = new SPFeatureReceiverProperties { Feature = new SPFeature(parent, receiver.GetType().GUID) };
            if (args[1] == "activated")
            {
                receiver.FeatureActivated(properties);
            }
            else
            {
                receiver.FeatureDeactivating(properties);
            }
            Console.WriteLine("Feature " + args[1] + ": " + args[2]);
            return 0;
        }

        private static int Web(string[] args)
        {
            SPWebEventReceiver receiver = Create<SPWebEventReceiver>(args[2]);
            SPWeb root = new SPSite(args[3]).RootWeb;
            if (args[1] == "provisioned")
            {
                root.El.Add(new XElement("Web", new XAttribute("ID", Guid.NewGuid()), new XAttribute("Name", args[4]), new XAttribute("Title", args[5])));
                root.Update();
            }
            SPWeb web = root.Webs.First(w => (string)w.El.Attribute("Name") == args[4]);
            SPWebEventProperties properties = new SPWebEventProperties { Web = web };
            if (args[1] == "provisioned")
            {
                receiver.WebProvisioned(properties);
                Console.WriteLine("Web provisioned: " + web.Title);
                return 0;
            }
            receiver.WebDeleting(properties);
            if (properties.Cancel)
            {
                Console.WriteLine(properties.ErrorMessage);
                return 1;
            }
            web.El.Remove();
            root.Update();
            Console.WriteLine("Web deleted: " + web.Title);
            return 0;
        }

        private static int Item(string[] args)
        {
            SPItemEventReceiver receiver = Create<SPItemEventReceiver>(args[2]);
            SPList list = new SPSite(args[3]).RootWeb.Lists[args[4]];
            bool added = args[1] == "added";
            SPListItem item = added ? list.AddItem() : list.Items.First(i => i.ID == int.Parse(args[5]));
            foreach (string field in args.Skip(added ? 5 : 6))
            {
                item[field.Substring(0, field.IndexOf('='))] = field.Substring(field.IndexOf('=') + 1);
            }
            item.Update();
            SPItemEventProperties properties = new SPItemEventProperties { ListItem = item };
            // ItemAdded and ItemUpdated run here synchronously, after the item is saved and before
            // this command returns; in SharePoint these after-events run asynchronously by
            // default.
            if (added)
            {
                receiver.ItemAdded(properties);
            }
            else
            {
                receiver.ItemUpdated(properties);
            }
            Console.WriteLine("Item " + args[1] + ": " + item.ID);
            return 0;
        }

        private static int Timer()
        {
            foreach (XElement webApplication in SPFarm.Open(null).El.Elements("WebApplication"))
            {
                foreach (SPJobDefinition job in new SPWebApplication(webApplication).JobDefinitions)
                {
                    // Every job of every web application runs once, at once, whatever its
                    // schedule; SharePoint's timer service runs each job on its own schedule.
                    job.Execute(Guid.NewGuid());
                    Console.WriteLine("Job run: " + job.DisplayName);
                }
            }
            return 0;
        }

        private static int Solution(string[] args)
        {
            foreach (SPSolutionValidator validator in SPUserCodeService.Local.SolutionValidators.Validators)
            {
                SPSolutionValidationProperties properties = new SPSolutionValidationProperties(new SPSolutionFile(args[1]), args.Skip(2).Select(a => new SPSolutionFile(a)).ToList());
                validator.ValidateSolution(properties);
                foreach (SPSolutionFile assembly in properties.Files.TakeWhile(a => properties.Valid))
                {
                    validator.ValidateAssembly(properties, assembly);
                }
                if (!properties.Valid)
                {
                    Console.WriteLine("Solution refused: " + properties.ValidationErrorMessage + " " + properties.ValidationErrorUrl);
                    return 1;
                }
            }
            Console.WriteLine("Solution valid: " + args[1]);
            return 0;
        }

        private static int Workflow(string[] args)
        {
            SequentialWorkflowActivity workflow = Create<SequentialWorkflowActivity>(args[1]);
            SPListItem item = new SPSite(args[2]).RootWeb.Lists[args[3]].Items.First(i => i.ID == int.Parse(args[4]));
            // The whole activity tree runs to its end within this call, whereas SharePoint hosts a
            // workflow in the workflow runtime, where it can wait and be resumed later.
            workflow.Run(new SPWorkflowActivationProperties { Item = item, Originator = args[5] });
            Console.WriteLine("Workflow completed: " + args[1]);
            return 0;
        }

        private static int Bcs(string[] args)
        {
            var contactTypes = args[1] == "list" ? ContactTypeService.ReadList() : new[] { ContactTypeService.ReadItem(int.Parse(args[2])) };
            foreach (ContactType contactType in contactTypes)
            {
                Console.WriteLine(contactType == null ? "none" : contactType.ContactTypeID + " " + contactType.Name + " " + contactType.ModifiedDate.ToString("s"));
            }
            return 0;
        }
    }
}
