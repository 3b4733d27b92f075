// Stand-in for Microsoft.SharePoint (server object model): sites, webs, lists, items, files, security,
// features and event receivers, as thin views over the store's XML elements.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    public class SPException : Exception
    {
        public SPException(string message) : base(message) { }
    }

    public class SPBaseCollection<T> : IEnumerable<T>
    {
        internal List<T> Items;

        internal SPBaseCollection(IEnumerable<T> items)
        {
            Items = items.ToList();
        }

        public int Count { get { return Items.Count; } }

        public T this[int index] { get { return Items[index]; } }

        public IEnumerator<T> GetEnumerator() { return Items.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return Items.GetEnumerator(); }
    }

    public class SPSite : IDisposable
    {
        internal XElement El;

        public SPSite(string requestUrl)
        {
            // Only a site whose own URL equals requestUrl is found here; SharePoint also accepts
            // the URL of any web or page inside the site collection.
            El = Store.Site(s => string.Equals(((string)s.Attribute("Url")).TrimEnd('/'), requestUrl.TrimEnd('/'), StringComparison.OrdinalIgnoreCase), requestUrl);
        }

        public SPSite(Guid id)
        {
            El = Store.Site(s => (Guid)s.Attribute("ID") == id, id.ToString());
        }

        internal SPSite(XElement el)
        {
            El = el;
        }

        public Guid ID { get { return (Guid)El.Attribute("ID"); } }

        public string Url { get { return ((string)El.Attribute("Url")).TrimEnd('/'); } }

        public SPWeb RootWeb { get { return new SPWeb(this, El.Element("Web")); } }

        public SPWebCollection AllWebs { get { return new SPWebCollection(El.Descendants("Web").Select(w => new SPWeb(this, w))); } }

        /// <summary>
        /// This stub always returns the root web, while SharePoint opens the web that matches the
        /// URL the site was opened with.
        /// </summary>
        public SPWeb OpenWeb()
        {
            return RootWeb;
        }

        public SPWeb OpenWeb(Guid gWebId)
        {
            return AllWebs.First(w => w.ID == gWebId);
        }

        public void Dispose() { }
    }

    public class SPWebCollection : SPBaseCollection<SPWeb>
    {
        internal SPWebCollection(IEnumerable<SPWeb> webs) : base(webs) { }
    }

    public partial class SPWeb : IDisposable
    {
        internal XElement El;

        internal SPWeb(SPSite site, XElement el)
        {
            Site = site;
            El = el;
        }

        public SPSite Site { get; private set; }

        public Guid ID { get { return (Guid)El.Attribute("ID"); } }

        public string Title { get { return (string)El.Attribute("Title"); } }

        public string Url
        {
            get { return El.Parent.Name == "Site" ? Site.Url : new SPWeb(Site, El.Parent).Url + "/" + (string)El.Attribute("Name"); }
        }

        public string MasterUrl
        {
            get { return (string)El.Attribute("MasterUrl"); }
            set { El.SetAttributeValue("MasterUrl", value); }
        }

        public string CustomMasterUrl
        {
            get { return (string)El.Attribute("CustomMasterUrl"); }
            set { El.SetAttributeValue("CustomMasterUrl", value); }
        }

        public bool AllowUnsafeUpdates { get; set; }

        public SPUser CurrentUser { get { return new SPUser(Site.El.Element("User")); } }

        public SPListCollection Lists { get { return new SPListCollection(this); } }

        public SPWebCollection Webs { get { return new SPWebCollection(El.Elements("Web").Select(w => new SPWeb(Site, w))); } }

        public Navigation.SPNavigation Navigation { get { return new Navigation.SPNavigation(this); } }

        public SPFeatureCollection Features { get { return new SPFeatureCollection(this); } }

        public SPRoleDefinitionCollection RoleDefinitions
        {
            get { return new SPRoleDefinitionCollection(Site.El.Elements("RoleDefinition").Select(e => new SPRoleDefinition(e))); }
        }

        public SPGroupCollection SiteGroups
        {
            get { return new SPGroupCollection(Site.El.Elements("Group").Select(e => new SPGroup(e))); }
        }

        public SPRoleAssignmentCollection RoleAssignments { get { return new SPRoleAssignmentCollection(El); } }

        public string ServerRelativeUrl { get { return new Uri(Url).AbsolutePath; } }

        // A server-relative URL such as /sites/team/Lists/Tasks, a full URL, or the list's folder name.
        public SPList GetList(string strUrl)
        {
            string root = ServerRelativeUrl.TrimEnd('/');
            string url = strUrl.StartsWith("http") ? root + strUrl.Substring(Url.Length) : strUrl.StartsWith("/") ? strUrl : root + "/" + strUrl;
            SPList list = Lists.FirstOrDefault(l => string.Equals(root + "/" + l.RootFolder.Url, url.TrimEnd('/'), StringComparison.OrdinalIgnoreCase));
            if (list == null)
            {
                throw new FileNotFoundException("The system cannot find the file specified. (" + strUrl + ")");
            }
            return list;
        }

        public void Update()
        {
            Store.Save(El);
        }

        public void Dispose() { }
    }

    public class SPUser : SPPrincipal
    {
        internal SPUser(XElement el) : base(el) { }
    }

    public enum SPListTemplateType
    {
        GenericList = 100,
        DocumentLibrary = 101,
        Announcements = 104,
        Tasks = 107,
        PictureLibrary = 109
    }

    public class SPListCollection : SPBaseCollection<SPList>
    {
        private SPWeb web;

        internal SPListCollection(SPWeb web) : base(web.El.Elements("List").Select(e => SPList.Open(web, e)))
        {
            this.web = web;
        }

        public SPList this[string strListName]
        {
            get
            {
                SPList list = TryGetList(strListName);
                if (list == null)
                {
                    throw new ArgumentException("List '" + strListName + "' does not exist at site with URL '" + web.Url + "'.");
                }
                return list;
            }
        }

        public SPList TryGetList(string listTitle)
        {
            return Items.FirstOrDefault(l => string.Equals(l.Title, listTitle, StringComparison.OrdinalIgnoreCase));
        }

        public Guid Add(string title, string description, SPListTemplateType templateType)
        {
            if (Items.Any(l => string.Equals(l.Title, title, StringComparison.OrdinalIgnoreCase)))
            {
                throw new SPException("A list, survey, discussion board, or document library with the specified name already exists.");
            }
            Guid id = Guid.NewGuid();
            string folder = templateType == SPListTemplateType.DocumentLibrary || templateType == SPListTemplateType.PictureLibrary ? title : "Lists/" + title;
            web.El.Add(new XElement("List", new XAttribute("ID", id), new XAttribute("Title", title), new XAttribute("Description", description),
                new XAttribute("Template", (int)templateType), new XAttribute("Url", folder.Replace(" ", ""))));
            web.Update();
            return id;
        }
    }

    public class SPList
    {
        internal XElement El;

        internal SPList(SPWeb web, XElement el)
        {
            ParentWeb = web;
            El = el;
        }

        internal static SPList Open(SPWeb web, XElement el)
        {
            switch ((int)el.Attribute("Template"))
            {
                case (int)SPListTemplateType.PictureLibrary: return new SPPictureLibrary(web, el);
                case (int)SPListTemplateType.DocumentLibrary: return new SPDocumentLibrary(web, el);
                default: return new SPList(web, el);
            }
        }

        public SPWeb ParentWeb { get; private set; }

        public string Title { get { return (string)El.Attribute("Title"); } }

        public int ItemCount { get { return El.Elements("Item").Count(); } }

        public SPListItemCollection Items { get { return new SPListItemCollection(El.Elements("Item").Select(e => new SPListItem(this, e))); } }

        public SPFolder RootFolder { get { return new SPFolder(this); } }

        public SPFieldCollection Fields { get { return new SPFieldCollection(this); } }

        public SPListItem AddItem()
        {
            return new SPListItem(this, new XElement("Item"));
        }

        public SPListItemCollection GetItems(SPQuery query)
        {
            return new SPListItemCollection(Caml.Items(this, query));
        }
    }

    public class SPDocumentLibrary : SPList
    {
        internal SPDocumentLibrary(SPWeb web, XElement el) : base(web, el) { }
    }

    public class SPPictureLibrary : SPDocumentLibrary
    {
        internal SPPictureLibrary(SPWeb web, XElement el) : base(web, el) { }
    }

    public class SPListItemCollection : SPBaseCollection<SPListItem>
    {
        internal SPListItemCollection(IEnumerable<SPListItem> items) : base(items) { }
    }

    public class SPListItem
    {
        internal XElement El;

        internal SPListItem(SPList list, XElement el)
        {
            ParentList = list;
            El = el;
        }

        public SPList ParentList { get; private set; }

        public int ID { get { return (int?)El.Attribute("ID") ?? 0; } }

        public object this[string fieldName]
        {
            get { return Store.Get(El, fieldName == "LinkTitle" ? "Title" : fieldName); }
            set { Store.Set(El, fieldName, value); }
        }

        public string Url
        {
            get { return ParentList.RootFolder.Url + "/" + ((string)El.Attribute("FileLeafRef") ?? ID + "_.000"); }
        }

        // Saves the item; a new one gets the next ID. SharePoint stamps Modified and Modified By.
        public void Update()
        {
            if (El.Parent == null)
            {
                El.SetAttributeValue("ID", ParentList.El.Elements("Item").Select(e => (int)e.Attribute("ID")).DefaultIfEmpty(0).Max() + 1);
                ParentList.El.Add(El);
            }
            SPUser user = ParentList.ParentWeb.CurrentUser;
            this["Modified"] = DateTime.Now.ToString("s");
            this["Modified By"] = user.ID + ";#" + user.Name;
            Store.Save(El);
        }
    }

    public class SPFolder
    {
        private SPList list;

        internal SPFolder(SPList list)
        {
            this.list = list;
        }

        public string Url { get { return (string)list.El.Attribute("Url"); } }

        public SPFileCollection Files { get { return new SPFileCollection(list); } }
    }

    public class SPFileCollection
    {
        private SPList list;

        internal SPFileCollection(SPList list)
        {
            this.list = list;
        }

        // Adds the file as an item of the library; a picture library records the picture's size.
        public SPFile Add(string urlOfFile, byte[] file, bool overwrite)
        {
            SPListItem item = list.Items.FirstOrDefault(i => (string)i.El.Attribute("FileLeafRef") == urlOfFile);
            if (item != null && !overwrite)
            {
                throw new SPException("A file with the name " + urlOfFile + " already exists.");
            }
            item = item ?? list.AddItem();
            item["FileLeafRef"] = urlOfFile;
            item["Title"] = Path.GetFileNameWithoutExtension(urlOfFile);
            item.El.Value = Convert.ToBase64String(file);
            if (list is SPPictureLibrary)
            {
                using (Image image = Image.FromStream(new MemoryStream(file)))
                {
                    item["Picture Width"] = image.Width;
                    item["Picture Height"] = image.Height;
                }
            }
            item.Update();
            return new SPFile(item);
        }
    }

    public class SPFile
    {
        private SPListItem item;

        internal SPFile(SPListItem item)
        {
            this.item = item;
        }

        public void Update()
        {
            Store.Save(item.El);
        }
    }

    public class SPFieldCollection : SPBaseCollection<SPField>
    {
        internal SPFieldCollection(SPList list) : base(new SPField[0])
        {
            List = list;
            Items.AddRange(list.El.Elements("Field").Select(e => SPField.Open(this, e)));
        }

        public SPList List { get; private set; }
    }

    // A field of a list, built from the class its definition names (Type), as SharePoint builds custom fields.
    public class SPField
    {
        internal XElement El;

        public SPField(SPFieldCollection fields, string fieldName)
        {
            El = fields.List.El.Elements("Field").First(e => (string)e.Attribute("Name") == fieldName);
        }

        public SPField(SPFieldCollection fields, string typeName, string displayName)
        {
            El = new XElement("Field", new XAttribute("Name", displayName.Replace(" ", "_x0020_")), new XAttribute("Type", typeName));
        }

        internal static SPField Open(SPFieldCollection fields, XElement el)
        {
            Type type = el.Attribute("Class") == null ? null : Type.GetType((string)el.Attribute("Class"));
            return type == null ? new SPField(fields, (string)el.Attribute("Name")) : (SPField)Activator.CreateInstance(type, fields, (string)el.Attribute("Name"));
        }

        public string InternalName { get { return (string)El.Attribute("Name"); } }

        public virtual WebControls.BaseFieldControl FieldRenderingControl
        {
            get { return new WebControls.BaseFieldControl { FieldName = InternalName }; }
        }
    }

    public class SPFieldLookupValue
    {
        public SPFieldLookupValue(string fieldValue)
        {
            LookupValue = Store.LookupValue(fieldValue);
        }

        public string LookupValue { get; private set; }
    }

    public abstract class SPPrincipal
    {
        internal XElement El;

        internal SPPrincipal(XElement el)
        {
            El = el;
        }

        public int ID { get { return (int)El.Attribute("ID"); } }

        public string Name { get { return (string)El.Attribute("Name"); } }
    }

    public class SPGroup : SPPrincipal
    {
        internal SPGroup(XElement el) : base(el) { }
    }

    public class SPGroupCollection : SPBaseCollection<SPGroup>
    {
        internal SPGroupCollection(IEnumerable<SPGroup> groups) : base(groups) { }

        public SPGroup this[string name]
        {
            get { return Items.FirstOrDefault(g => g.Name == name) ?? Missing<SPGroup>("Group cannot be found."); }
        }

        internal static T Missing<T>(string message)
        {
            throw new SPException(message);
        }
    }

    public class SPRoleDefinition
    {
        internal XElement El;

        internal SPRoleDefinition(XElement el)
        {
            El = el;
        }

        public string Name { get { return (string)El.Attribute("Name"); } }
    }

    public class SPRoleDefinitionCollection : SPBaseCollection<SPRoleDefinition>
    {
        internal SPRoleDefinitionCollection(IEnumerable<SPRoleDefinition> roles) : base(roles) { }

        public SPRoleDefinition this[string name]
        {
            get { return Items.FirstOrDefault(r => r.Name == name) ?? SPGroupCollection.Missing<SPRoleDefinition>("Cannot find the requested object."); }
        }
    }

    public class SPRoleDefinitionBindingCollection : SPBaseCollection<SPRoleDefinition>
    {
        internal SPRoleDefinitionBindingCollection() : base(new SPRoleDefinition[0]) { }

        public void Add(SPRoleDefinition roleDefinition)
        {
            Items.Add(roleDefinition);
        }
    }

    public class SPRoleAssignment
    {
        public SPRoleAssignment(SPPrincipal principal)
        {
            Member = principal;
            RoleDefinitionBindings = new SPRoleDefinitionBindingCollection();
        }

        public SPPrincipal Member { get; private set; }

        public SPRoleDefinitionBindingCollection RoleDefinitionBindings { get; private set; }
    }

    public class SPRoleAssignmentCollection
    {
        private XElement web;

        internal SPRoleAssignmentCollection(XElement web)
        {
            this.web = web;
        }

        public void Add(SPRoleAssignment roleAssignment)
        {
            web.Add(new XElement("RoleAssignment", new XAttribute("Member", roleAssignment.Member.Name),
                roleAssignment.RoleDefinitionBindings.Select(r => new XElement("RoleDefinitionBinding", new XAttribute("Name", r.Name)))));
            Store.Save(web);
        }
    }

    public class SPFeature
    {
        internal SPFeature(object parent, Guid definitionId)
        {
            Parent = parent;
            DefinitionId = definitionId;
        }

        public object Parent { get; private set; }

        public Guid DefinitionId { get; private set; }
    }

    public class SPFeatureCollection
    {
        private SPWeb web;

        internal SPFeatureCollection(SPWeb web)
        {
            this.web = web;
        }

        /// <summary>
        /// Only a Feature element is recorded; SharePoint also activates the feature, so its
        /// FeatureActivated receiver runs, which never happens here.
        /// </summary>
        public SPFeature Add(Guid featureId)
        {
            web.El.Add(new XElement("Feature", new XAttribute("ID", featureId)));
            web.Update();
            return new SPFeature(web, featureId);
        }
    }

    public class SPFeatureReceiverProperties
    {
        public SPFeature Feature { get; internal set; }
    }

    public abstract class SPFeatureReceiver
    {
        public virtual void FeatureActivated(SPFeatureReceiverProperties properties) { }

        public virtual void FeatureDeactivating(SPFeatureReceiverProperties properties) { }
    }

    public enum SPEventReceiverStatus
    {
        Continue,
        CancelNoError,
        CancelWithError
    }

    public class SPEventPropertiesBase
    {
        public SPEventReceiverStatus Status { get; set; }

        public string ErrorMessage { get; set; }

        public bool Cancel { get; set; }
    }

    public class SPWebEventProperties : SPEventPropertiesBase
    {
        public SPWeb Web { get; internal set; }
    }

    public class SPItemEventProperties : SPEventPropertiesBase
    {
        /// <summary>
        /// List is taken from ListItem, so it fails with NullReferenceException when no item is
        /// set, as in an ItemAdding call, where SharePoint still gives the list.
        /// </summary>
        public SPList List { get { return ListItem.ParentList; } }

        public SPListItem ListItem { get; internal set; }
    }

    public abstract class SPEventReceiverBase
    {
        /// <summary>
        /// Setting this has no effect in this stub; in SharePoint, false stops events from firing
        /// for updates made on the receiver's thread.
        /// </summary>
        protected bool EventFiringEnabled { get; set; }
    }

    public abstract class SPWebEventReceiver : SPEventReceiverBase
    {
        public virtual void WebDeleting(SPWebEventProperties properties) { }

        public virtual void WebProvisioned(SPWebEventProperties properties) { }
    }

    public abstract class SPItemEventReceiver : SPEventReceiverBase
    {
        public virtual void ItemAdding(SPItemEventProperties properties) { }

        public virtual void ItemAdded(SPItemEventProperties properties) { }

        public virtual void ItemUpdating(SPItemEventProperties properties) { }

        public virtual void ItemUpdated(SPItemEventProperties properties) { }
    }

    // The current request's site: the store's first site collection and its root web, opened once a request.
    public class SPContext
    {
        private SPContext()
        {
            Site = new SPSite(Store.Load().Root.Element("Site"));
        }

        public static SPContext Current
        {
            get
            {
                // Outside a web request HttpContext.Current is null and this throws
                // NullReferenceException, whereas SharePoint returns null for SPContext.Current.
                IDictionary items = System.Web.HttpContext.Current.Items;
                return (SPContext)(items["SPContext"] ?? (items["SPContext"] = new SPContext()));
            }
        }

        public SPSite Site { get; private set; }

        public SPWeb Web { get { return Site.RootWeb; } }
    }

    public static class SPSecurity
    {
        public delegate void CodeToRunElevated();

        public static void RunWithElevatedPrivileges(CodeToRunElevated secureCode)
        {
            // The code runs under the caller's own identity here, without the elevation SharePoint
            // gives it to the application pool account.
            secureCode();
        }
    }
}

namespace Microsoft.SharePoint.Navigation
{
    public class SPNavigationNode
    {
        /// <summary>
        /// isExternal is ignored in this stub; SharePoint keeps it as the node's IsExternal.
        /// </summary>
        public SPNavigationNode(string title, string url, bool isExternal)
        {
            Title = title;
            Url = url;
        }

        public string Title { get; private set; }

        public string Url { get; private set; }
    }

    public class SPNavigation
    {
        internal SPNavigation(SPWeb web)
        {
            TopNavigationBar = new SPNavigationNodeCollection(web.El);
        }

        public SPNavigationNodeCollection TopNavigationBar { get; private set; }
    }

    public class SPNavigationNodeCollection
    {
        private System.Xml.Linq.XElement web;

        internal SPNavigationNodeCollection(System.Xml.Linq.XElement web)
        {
            this.web = web;
        }

        public SPNavigationNode AddAsLast(SPNavigationNode node)
        {
            web.Add(new System.Xml.Linq.XElement("TopNavigationNode", new System.Xml.Linq.XAttribute("Title", node.Title), new System.Xml.Linq.XAttribute("Url", node.Url)));
            Store.Save(web);
            return node;
        }
    }
}
