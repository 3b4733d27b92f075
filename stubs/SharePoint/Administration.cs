// Stand-in for Microsoft.SharePoint.Administration and Microsoft.SharePoint.UserCode: the farm, its
// web applications, web.config modifications, timer jobs and the user code service, kept in the store.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Microsoft.SharePoint.UserCode;

namespace Microsoft.SharePoint.Administration
{
    public class SPFarm
    {
        internal XElement El;

        internal SPFarm(XElement el)
        {
            El = el;
        }

        // The store is the farm: the configuration database's connection string is taken as it is.
        public static SPFarm Open(string connectionString)
        {
            return new SPFarm(Store.Load().Root.Element("Farm"));
        }

        public IEnumerable<SPServer> Servers { get { return El.Elements("Server").Select(e => new SPServer { DisplayName = (string)e.Attribute("Name") }); } }

        public IEnumerable<SPService> Services
        {
            get { return El.Elements("Service").Select(e => new SPService { Name = (string)e.Attribute("Name"), TypeName = (string)e.Attribute("TypeName") }); }
        }
    }

    public class SPServer
    {
        public string DisplayName { get; internal set; }
    }

    public class SPService
    {
        public string Name { get; internal set; }

        public string TypeName { get; internal set; }
    }

    public class SPWebApplication
    {
        internal XElement El;

        internal SPWebApplication(XElement el)
        {
            El = el;
        }

        public SPWebService WebService { get { return new SPWebService(El.Parent.Element("WebService")); } }

        public IList<SPSite> Sites
        {
            get { return El.Document.Root.Elements("Site").Where(s => (string)s.Attribute("WebApplication") == (string)El.Attribute("Name")).Select(s => new SPSite(s)).ToList(); }
        }

        // Each job is made again from the store through its parameterless constructor, as SharePoint does.
        public IEnumerable<SPJobDefinition> JobDefinitions
        {
            get
            {
                foreach (XElement e in El.Elements("JobDefinition").ToList())
                {
                    SPJobDefinition job = (SPJobDefinition)Activator.CreateInstance(Type.GetType((string)e.Attribute("Type"), true), true);
                    job.El = e;
                    job.Name = (string)e.Attribute("Name");
                    job.Parent = this;
                    yield return job;
                }
            }
        }
    }

    public class SPWebService
    {
        private XElement el;

        internal SPWebService(XElement el)
        {
            this.el = el;
            WebConfigModifications = new Collection<SPWebConfigModification>(el.Elements("WebConfigModification").Select(e => new SPWebConfigModification
            {
                Path = (string)e.Attribute("Path"),
                Name = (string)e.Attribute("Name"),
                Sequence = (uint)e.Attribute("Sequence"),
                Owner = (string)e.Attribute("Owner"),
                Type = (SPWebConfigModification.SPWebConfigModificationType)Enum.Parse(typeof(SPWebConfigModification.SPWebConfigModificationType), (string)e.Attribute("Type")),
                Value = (string)e.Attribute("Value")
            }).ToList());
        }

        public Collection<SPWebConfigModification> WebConfigModifications { get; private set; }

        public void Update()
        {
            el.Elements("WebConfigModification").Remove();
            el.Add(WebConfigModifications.Select(m => new XElement("WebConfigModification", new XAttribute("Path", m.Path), new XAttribute("Name", m.Name),
                new XAttribute("Sequence", m.Sequence), new XAttribute("Owner", m.Owner), new XAttribute("Type", m.Type), new XAttribute("Value", m.Value))));
            Store.Save(el);
        }

        // The web applications' web.config: the base configuration with every modification applied.
        public void ApplyWebConfigModifications()
        {
            XDocument config = new XDocument(el.Element("configuration"));
            // Type is never read here: each modification whose Name matches nothing under Path is
            // parsed from Value and added as a child element, whereas SharePoint sets an attribute
            // named by Name for EnsureAttribute.
            foreach (SPWebConfigModification modification in WebConfigModifications.OrderBy(m => m.Sequence))
            {
                XElement parent = config.XPathSelectElement(modification.Path);
                if (parent.XPathSelectElement(modification.Name) == null)
                {
                    parent.Add(XElement.Parse(modification.Value));
                }
            }
            el.Elements("WebConfig").Remove();
            el.Add(new XElement("WebConfig", config.Root));
            Store.Save(el);
        }
    }

    public class SPWebConfigModification
    {
        public enum SPWebConfigModificationType
        {
            EnsureChildNode,
            EnsureAttribute,
            EnsureSection
        }

        public string Path { get; set; }

        public string Name { get; set; }

        public uint Sequence { get; set; }

        public string Owner { get; set; }

        public SPWebConfigModificationType Type { get; set; }

        public string Value { get; set; }
    }

    public enum SPJobLockType
    {
        None,
        ContentDatabase,
        Job
    }

    public abstract class SPSchedule
    {
    }

    public class SPMinuteSchedule : SPSchedule
    {
        public int BeginSecond { get; set; }

        public int EndSecond { get; set; }

        public int Interval { get; set; }

        public override string ToString()
        {
            return "every " + Interval + " minutes between " + BeginSecond + " and " + EndSecond;
        }
    }

    public abstract class SPJobDefinition
    {
        internal XElement El;

        protected SPJobDefinition() { }

        /// <summary>
        /// The server and lockType arguments are dropped in this stub, while SharePoint keeps them
        /// on the job as its Server and LockType.
        /// </summary>
        protected SPJobDefinition(string name, SPWebApplication webApplication, SPServer server, SPJobLockType lockType)
        {
            Name = name;
            Parent = webApplication;
        }

        public string Name { get; internal set; }

        public object Parent { get; internal set; }

        public SPSchedule Schedule { get; set; }

        public virtual string DisplayName { get { return Name; } }

        public virtual string Description { get { return ""; } }

        public virtual void Execute(Guid targetInstanceId) { }

        public void Update()
        {
            XElement webApplication = ((SPWebApplication)Parent).El;
            webApplication.Elements("JobDefinition").Where(e => (string)e.Attribute("Name") == Name).Remove();
            El = new XElement("JobDefinition", new XAttribute("Name", Name), new XAttribute("Type", GetType().AssemblyQualifiedName),
                new XAttribute("Schedule", Convert.ToString(Schedule)));
            webApplication.Add(El);
            Store.Save(webApplication);
        }

        public void Delete()
        {
            XElement webApplication = El.Parent;
            El.Remove();
            Store.Save(webApplication);
        }
    }

    public class SPUserCodeService
    {
        private XElement el;

        private SPUserCodeService(XElement el)
        {
            this.el = el;
            SolutionValidators = new SPSolutionValidatorCollection(el);
            ProxyOperationTypes = new SPProxyOperationTypeCollection(el);
        }

        public static SPUserCodeService Local { get { return new SPUserCodeService(Store.Load().Root.Element("Farm").Element("UserCodeService")); } }

        public SPSolutionValidatorCollection SolutionValidators { get; private set; }

        public SPProxyOperationTypeCollection ProxyOperationTypes { get; private set; }

        public void Update()
        {
            Store.Save(el);
        }
    }

    public class SPSolutionValidatorCollection
    {
        private XElement el;

        internal SPSolutionValidatorCollection(XElement el)
        {
            this.el = el;
        }

        // The registered validators, each made again through its parameterless constructor.
        internal IEnumerable<SPSolutionValidator> Validators
        {
            get { return el.Elements("SolutionValidator").Select(e => (SPSolutionValidator)Activator.CreateInstance(Type.GetType((string)e.Attribute("Type"), true), true)); }
        }

        public void Add(SPSolutionValidator validator)
        {
            Remove(validator.Id);
            el.Add(new XElement("SolutionValidator", new XAttribute("Id", validator.Id), new XAttribute("Name", validator.Name),
                new XAttribute("Signature", validator.Signature), new XAttribute("Type", validator.GetType().AssemblyQualifiedName)));
            Store.Save(el);
        }

        public void Remove(Guid id)
        {
            el.Elements("SolutionValidator").Where(e => (Guid)e.Attribute("Id") == id).Remove();
            Store.Save(el);
        }
    }

    public class SPProxyOperationTypeCollection
    {
        private XElement el;

        internal SPProxyOperationTypeCollection(XElement el)
        {
            this.el = el;
        }

        public void Add(SPProxyOperationType proxyOperationType)
        {
            el.Add(new XElement("ProxyOperationType", new XAttribute("AssemblyName", proxyOperationType.AssemblyName), new XAttribute("TypeName", proxyOperationType.TypeName)));
        }

        internal bool Contains(string assemblyName, string typeName)
        {
            return el.Elements("ProxyOperationType").Any(e => (string)e.Attribute("AssemblyName") == assemblyName && (string)e.Attribute("TypeName") == typeName);
        }
    }
}

namespace Microsoft.SharePoint.UserCode
{
    using Microsoft.SharePoint.Administration;

    public class SPSolutionValidator
    {
        protected SPSolutionValidator() { }

        public SPSolutionValidator(string name, SPUserCodeService userCodeService)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public Guid Id { get { return GetType().GUID; } }

        public int Signature { get; set; }

        public virtual void ValidateSolution(SPSolutionValidationProperties properties) { }

        public virtual void ValidateAssembly(SPSolutionValidationProperties properties, SPSolutionFile assembly) { }
    }

    public class SPSolutionFile
    {
        internal SPSolutionFile(string location)
        {
            Location = location;
        }

        public string Location { get; private set; }
    }

    public class SPSolutionValidationProperties
    {
        internal SPSolutionValidationProperties(SPSolutionFile packageFile, IEnumerable<SPSolutionFile> files)
        {
            PackageFile = packageFile;
            Files = files;
        }

        public SPSolutionFile PackageFile { get; private set; }

        public IEnumerable<SPSolutionFile> Files { get; private set; }

        public bool Valid { get; set; }

        public string ValidationErrorMessage { get; set; }

        public string ValidationErrorUrl { get; set; }
    }

    [Serializable]
    public abstract class SPProxyOperationArgs
    {
    }

    public abstract class SPProxyOperation
    {
        public abstract object Execute(SPProxyOperationArgs args);
    }

    public class SPProxyOperationType
    {
        public SPProxyOperationType(string assemblyName, string typeName)
        {
            AssemblyName = assemblyName;
            TypeName = typeName;
        }

        public string AssemblyName { get; private set; }

        public string TypeName { get; private set; }
    }
}
