// Stand-in for Microsoft.SharePoint.Client (the client object model) over the same store: requests
// are queued and take effect in the store at ExecuteQuery.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;

namespace Microsoft.SharePoint.Client
{
    public enum BaseType
    {
        None = -1,
        GenericList = 0,
        DocumentLibrary = 1
    }

    public class ServerException : Exception
    {
        public ServerException(string message) : base(message) { }
    }

    public class PropertyOrFieldNotInitializedException : InvalidOperationException
    {
        public PropertyOrFieldNotInitializedException(string name)
            : base("The property or field '" + name + "' has not been initialized. It has not been requested or the request has not been executed. It may need to be explicitly requested.") { }
    }

    public class ClientContext : IDisposable
    {
        private List<Action> queue = new List<Action>();

        public ClientContext(string webFullUrl)
        {
            SPSite site = new SPSite(webFullUrl);
            Url = site.Url;
            Web = new Web(this, site.El.Element("Web"));
        }

        public string Url { get; private set; }

        public Web Web { get; private set; }

        internal void Enqueue(Action request)
        {
            queue.Add(request);
        }

        // Loads the properties that the retrievals name, or all of them when there is none.
        public void Load<T>(T clientObject, params Expression<Func<T, object>>[] retrievals) where T : ClientObject
        {
            // Each retrieval is read as a single member access, and only the last member's name is
            // kept, so a nested path marks just its final property and an Include call fails the
            // cast; SharePoint loads the whole path and honours Include.
            Enqueue(() => clientObject.Load(retrievals.Length == 0 ? new[] { "*" }
                : retrievals.Select(r => ((MemberExpression)(r.Body is UnaryExpression ? ((UnaryExpression)r.Body).Operand : r.Body)).Member.Name)));
        }

        public IEnumerable<T> LoadQuery<T>(IEnumerable<T> clientObjects) where T : ClientObject
        {
            List<T> results = new List<T>();
            Enqueue(() =>
            {
                results.AddRange(clientObjects);
                results.ForEach(o => o.Load(new[] { "*" }));
            });
            return results;
        }

        public void ExecuteQuery()
        {
            List<Action> requests = queue;
            queue = new List<Action>();
            requests.ForEach(request => request());
            Store.Save(Web.El);
        }

        public void Dispose() { }
    }

    public abstract class ClientObject
    {
        private Func<XElement> locate;
        private XElement el;

        internal ClientObject(ClientContext context, Func<XElement> locate)
        {
            Context = context;
            this.locate = locate;
        }

        public ClientContext Context { get; private set; }

        internal XElement El
        {
            get
            {
                Resolve();
                return el;
            }
        }

        internal void Resolve()
        {
            el = el ?? locate();
        }

        private HashSet<string> loaded = new HashSet<string>();

        internal void Load(IEnumerable<string> properties)
        {
            Resolve();
            loaded.UnionWith(properties);
        }

        // A property is read once a query that loads it has been executed, or once it is set.
        internal XElement Loaded(string property)
        {
            if (!loaded.Contains(property) && !loaded.Contains("*"))
            {
                throw new PropertyOrFieldNotInitializedException(property);
            }
            return El;
        }

        private Dictionary<string, string> changes = new Dictionary<string, string>();

        internal void Set(string name, string value)
        {
            loaded.Add(name);
            changes[name] = value;
        }

        // Update sends the properties set since the last one; they take effect at ExecuteQuery.
        internal void Apply()
        {
            Dictionary<string, string> sent = changes;
            changes = new Dictionary<string, string>();
            Context.Enqueue(() =>
            {
                foreach (KeyValuePair<string, string> change in sent)
                {
                    El.SetAttributeValue(change.Key, change.Value);
                }
            });
        }
    }

    public class Web : ClientObject
    {
        internal Web(ClientContext context, XElement el) : base(context, () => el) { }

        public string Description
        {
            get { return (string)Loaded("Description").Attribute("Description"); }
            set { Set("Description", value); }
        }

        public ListCollection Lists { get { return new ListCollection(Context, El); } }

        public void Update()
        {
            Apply();
        }
    }

    public class ListCollection : ClientObject, IEnumerable<List>
    {
        internal ListCollection(ClientContext context, XElement web) : base(context, () => web) { }

        public List GetByTitle(string title)
        {
            return new List(Context, () => El.Elements("List").FirstOrDefault(l => (string)l.Attribute("Title") == title) ?? Missing(title));
        }

        private XElement Missing(string title)
        {
            throw new ServerException("List '" + title + "' does not exist at site with URL '" + Context.Url + "'.");
        }

        public IEnumerator<List> GetEnumerator()
        {
            return El.Elements("List").Select(l => new List(Context, () => l)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class List : ClientObject
    {
        internal List(ClientContext context, Func<XElement> locate) : base(context, locate) { }

        public string Title { get { return (string)Loaded("Title").Attribute("Title"); } }

        public string Description
        {
            get { return (string)Loaded("Description").Attribute("Description"); }
            set { Set("Description", value); }
        }

        /// <summary>
        /// Unlike Title, BaseType reads the store without going through Loaded, so it answers even
        /// when it was never requested, where SharePoint throws
        /// PropertyOrFieldNotInitializedException.
        /// </summary>
        public BaseType BaseType { get { return (BaseType)Caml.BaseType(El); } }

        public int ItemCount { get { return Loaded("ItemCount").Elements("Item").Count(); } }

        public FieldCollection Fields { get { return new FieldCollection(Context, () => El); } }

        public void Update()
        {
            Apply();
        }

        public void DeleteObject()
        {
            Context.Enqueue(() => El.Remove());
        }
    }

    public class FieldCollection : ClientObject
    {
        internal FieldCollection(ClientContext context, Func<XElement> list) : base(context, list) { }

        /// <summary>
        /// The indexer also reads the store without Loaded, while SharePoint throws if the
        /// collection has not been loaded and executed.
        /// </summary>
        public Field this[int index] { get { return new Field { InternalName = (string)El.Elements("Field").ElementAt(index).Attribute("Name") }; } }
    }

    public class Field
    {
        public string InternalName { get; internal set; }
    }
}
