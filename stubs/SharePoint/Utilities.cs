// Stand-in for Microsoft.SharePoint.Utilities, Microsoft.SharePoint.WebControls and
// Microsoft.SharePoint.Taxonomy: the members the project calls.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;
using System.Web;
using System.Web.UI;
using System.Xml.Linq;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.UserCode;

namespace Microsoft.SharePoint.Utilities
{
    public static class SPUtility
    {
        // A postback carries the page's form digest.
        public static bool ValidateFormDigest()
        {
            // This stub counts any request that carries a __REQUESTDIGEST form field as valid,
            // whatever its value, unlike SharePoint, which checks the digest value itself.
            return HttpContext.Current != null && HttpContext.Current.Request.Form["__REQUESTDIGEST"] != null;
        }

        // Runs a registered full-trust proxy operation as the user code proxy process does: on a copy of
        // its arguments, on a thread of its own, outside the request (so with no SPContext).
        public static object ExecuteRegisteredProxyOperation(string assemblyName, string typeName, SPProxyOperationArgs args)
        {
            if (!SPUserCodeService.Local.ProxyOperationTypes.Contains(assemblyName, typeName))
            {
                throw new SPException("The proxy operation type " + typeName + " of " + assemblyName + " is not registered.");
            }
            SPProxyOperation operation = (SPProxyOperation)Activator.CreateInstance(Type.GetType(typeName + ", " + assemblyName, true));
            MemoryStream copy = new MemoryStream();
            new BinaryFormatter().Serialize(copy, args);
            copy.Position = 0;
            SPProxyOperationArgs sent = (SPProxyOperationArgs)new BinaryFormatter().Deserialize(copy);
            return Task.Factory.StartNew(() => operation.Execute(sent), TaskCreationOptions.LongRunning).GetAwaiter().GetResult();
        }
    }

    public interface ISPScopedPerformanceMonitor : IDisposable
    {
    }

    public class SPExecutionTimeCounter : ISPScopedPerformanceMonitor
    {
        private Stopwatch watch = Stopwatch.StartNew();

        public SPExecutionTimeCounter(uint maximumValue)
        {
            MaximumValue = maximumValue;
        }

        public uint MaximumValue { get; private set; }

        public long Value { get { return watch.ElapsedMilliseconds; } }

        public bool ValueIsExcessive { get { return Value > MaximumValue; } }

        public void Dispose()
        {
            watch.Stop();
        }
    }

    public class SPMonitoredScope : IDisposable
    {
        private ISPScopedPerformanceMonitor[] monitors;

        /// <summary>
        /// The name and the time limit are ignored in this stub, unlike SharePoint, which uses the
        /// name to label the scope in its trace log and the developer dashboard.
        /// </summary>
        public SPMonitoredScope(string name, uint maximumExecutionTime, params ISPScopedPerformanceMonitor[] monitors)
        {
            this.monitors = monitors;
        }

        public void Dispose()
        {
            foreach (ISPScopedPerformanceMonitor monitor in monitors)
            {
                monitor.Dispose();
            }
        }
    }

    // The developer dashboard's trace: the web front end's log (standard error).
    public static class SPCriticalTraceCounter
    {
        public static void AddDataToScope(uint tagId, string category, int traceLevel, string message)
        {
            Console.Error.WriteLine("{0} [{1}] {2}", category, tagId, message);
        }
    }
}

namespace Microsoft.SharePoint.WebControls
{
    public class LayoutsPageBase : Page
    {
    }

    public enum SPControlMode
    {
        Invalid,
        Display,
        Edit,
        New
    }

    public class TemplateContainer : Control, INamingContainer
    {
    }

    // A rendering template of a control template (.ascx) at the top of _CONTROLTEMPLATES.
    [ParseChildren(true)]
    public class RenderingTemplate : Control
    {
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(TemplateContainer))]
        public ITemplate Template { get; set; }
    }

    // Shows a field of a list item: its value in Display mode, else the rendering template named by
    // DefaultTemplateName; the item form page sets Field, ListItem and ControlMode.
    public class BaseFieldControl : Control, INamingContainer
    {
        internal SPListItem ListItem;

        public string FieldName { get; set; }

        public SPField Field { get; internal set; }

        public SPControlMode ControlMode { get; set; }

        public object ItemFieldValue
        {
            get { return ListItem[FieldName]; }
            set { ListItem[FieldName] = value; }
        }

        public virtual object Value { get; set; }

        public TemplateContainer TemplateContainer { get; private set; }

        protected virtual string DefaultTemplateName { get { return null; } }

        protected override void CreateChildControls()
        {
            TemplateContainer = new TemplateContainer();
            foreach (string file in System.IO.Directory.GetFiles(Page.Server.MapPath("~/_CONTROLTEMPLATES"), "*.ascx"))
            {
                Control templates = Page.LoadControl("~/_CONTROLTEMPLATES/" + System.IO.Path.GetFileName(file));
                RenderingTemplate template = templates.Controls.OfType<RenderingTemplate>().FirstOrDefault(t => t.ID == DefaultTemplateName);
                if (template != null)
                {
                    template.Template.InstantiateIn(TemplateContainer);
                }
            }
            Controls.Add(TemplateContainer);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!Page.IsPostBack && ControlMode == SPControlMode.Edit)
            {
                Value = ItemFieldValue;
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (ControlMode == SPControlMode.Display)
            {
                writer.Write(HttpUtility.HtmlEncode(ItemFieldValue));
            }
            else
            {
                base.Render(writer);
            }
        }
    }
}

namespace Microsoft.SharePoint.Taxonomy
{
    public class TaxonomySession
    {
        public TaxonomySession(SPSite site)
        {
            TermStores = new TermStoreCollection(site.El);
        }

        public TermStoreCollection TermStores { get; private set; }
    }

    public class TermStoreCollection
    {
        private XElement site;

        internal TermStoreCollection(XElement site)
        {
            this.site = site;
        }

        public TermStore this[string name]
        {
            get
            {
                XElement store = site.Elements("TermStore").FirstOrDefault(e => (string)e.Attribute("Name") == name);
                return store == null ? null : new TermStore { El = store };
            }
        }
    }

    public abstract class TaxonomyItem
    {
        internal XElement El;

        internal T Create<T>(string element, string name) where T : TaxonomyItem, new()
        {
            XElement child = new XElement(element, new XAttribute("Name", name));
            El.Add(child);
            return new T { El = child };
        }
    }

    public class TermStore : TaxonomyItem
    {
        public Group CreateGroup(string name)
        {
            return Create<Group>("Group", name);
        }

        public void CommitAll()
        {
            Store.Save(El);
        }
    }

    public class Group : TaxonomyItem
    {
        public TermSet CreateTermSet(string name)
        {
            return Create<TermSet>("TermSet", name);
        }
    }

    public abstract class TermSetItem : TaxonomyItem
    {
        public Term CreateTerm(string name, int lcid)
        {
            Term term = Create<Term>("Term", name);
            term.El.SetAttributeValue("Lcid", lcid);
            return term;
        }
    }

    public class TermSet : TermSetItem
    {
    }

    public class Term : TermSetItem
    {
    }
}
