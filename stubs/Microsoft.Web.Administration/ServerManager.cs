// Stand-in for IIS's Microsoft.Web.Administration (IIS configuration API), which is not served here.
// ServerManager reads the sites and applications of an IIS applicationHost.config file: the path in the
// environment variable APPLICATIONHOST_CONFIG, else %windir%\System32\inetsrv\config\applicationHost.config; its application pools;
// and the sections of an application's web.config (in the application's physical folder), saved by CommitChanges.
// Recycling a pool is a plain no-op (no worker processes run here).
// A binding's certificate (kept by HTTP.sys on Windows) is read from its "certificateHash" attribute (hex).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    public sealed class ServerManager : IDisposable
    {
        public ServerManager()
        {
            string path = Environment.GetEnvironmentVariable("APPLICATIONHOST_CONFIG");
            if (string.IsNullOrEmpty(path))
            {
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "System32", "inetsrv", "config", "applicationHost.config");
            }

            XElement host = XDocument.Load(path).Root?.Element("system.applicationHost");
            XElement sites = host?.Element("sites");
            Sites = (sites == null ? Enumerable.Empty<XElement>() : sites.Elements("site")).Select(s => new Site(s)).ToList();
            ApplicationPools = new ApplicationPoolCollection(host?.Element("applicationPools")?.Elements("add").Select(p => new ApplicationPool(p)) ?? Enumerable.Empty<ApplicationPool>());
        }

        public ApplicationPoolCollection ApplicationPools { get; }

        private readonly List<Configuration> webConfigurations = new List<Configuration>();

        /// <summary>web.config of the application at <paramref name="path"/> of the site (created when absent).</summary>
        public Configuration GetWebConfiguration(string siteName, string path)
        {
            Site site = Sites.First(s => string.Equals(s.Name, siteName, StringComparison.OrdinalIgnoreCase));
            // Only a path equal to an application's own path is found here, while the real library
            // also accepts a virtual path below an application.
            var configuration = new Configuration(System.IO.Path.Combine(site.Applications[path].PhysicalPath, "web.config"));
            webConfigurations.Add(configuration);
            return configuration;
        }

        public void CommitChanges()
        {
            // Only the web.config files handed out by GetWebConfiguration are written. The real
            // ServerManager also saves changes to applicationHost.config, which this stub never
            // alters.
            webConfigurations.ForEach(c => c.Save());
        }

        public IList<Site> Sites { get; }

        public void Dispose()
        {
        }
    }

    public sealed class Site
    {
        internal Site(XElement site)
        {
            Name = (string)site.Attribute("name");
            Id = (long?)site.Attribute("id") ?? 0;
            string defaultPool = (string)site.Element("applicationDefaults")?.Attribute("applicationPool") ?? "DefaultAppPool";
            Applications = new ApplicationCollection(site.Elements("application").Select(a => new Application(a, defaultPool)));
            Bindings = site.Element("bindings")?.Elements("binding").Select(b => new Binding(b)).ToList() ?? new List<Binding>();
        }

        public IList<Binding> Bindings { get; }

        public long Id { get; }

        public string Name { get; }

        public ApplicationCollection Applications { get; }
    }

    public sealed class ApplicationCollection : List<Application>
    {
        internal ApplicationCollection(IEnumerable<Application> applications) : base(applications)
        {
        }

        /// <summary>Application by its path ("/" is the root); null when the site has none.</summary>
        public Application this[string path]
        {
            get { return this.FirstOrDefault(a => string.Equals(a.Path, path, StringComparison.OrdinalIgnoreCase)); }
        }
    }

    public sealed class Application
    {
        internal Application(XElement application, string defaultPool)
        {
            Path = (string)application.Attribute("path");
            ApplicationPoolName = (string)application.Attribute("applicationPool") ?? defaultPool;
            // The stub keeps the root virtual directory's physicalPath on the application and
            // expands its environment variables. The real library exposes that path on
            // VirtualDirectory, unexpanded.
            PhysicalPath = Environment.ExpandEnvironmentVariables((string)application.Elements("virtualDirectory")
                .FirstOrDefault(v => (string)v.Attribute("path") == "/")?.Attribute("physicalPath") ?? string.Empty);
        }

        public string PhysicalPath { get; }

        public string Path { get; }

        public string ApplicationPoolName { get; }
    }

    public sealed class Binding
    {
        internal Binding(XElement binding)
        {
            Protocol = (string)binding.Attribute("protocol");
            string hash = (string)binding.Attribute("certificateHash");
            CertificateHash = hash == null ? null : Enumerable.Range(0, hash.Length / 2).Select(i => Convert.ToByte(hash.Substring(i * 2, 2), 16)).ToArray();
        }

        public string Protocol { get; }

        public byte[] CertificateHash { get; }
    }

    public sealed class ApplicationPoolCollection : List<ApplicationPool>
    {
        internal ApplicationPoolCollection(IEnumerable<ApplicationPool> pools) : base(pools)
        {
        }

        public ApplicationPool this[string name]
        {
            get { return this.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }
    }

    public sealed class ApplicationPool
    {
        internal ApplicationPool(XElement pool)
        {
            Name = (string)pool.Attribute("name");
            XElement model = pool.Element("processModel");
            ProcessModel = new ApplicationPoolProcessModel
            {
                IdentityType = Enum.TryParse((string)model?.Attribute("identityType"), true, out ProcessModelIdentityType type) ? type : ProcessModelIdentityType.ApplicationPoolIdentity,
                UserName = (string)model?.Attribute("userName")
            };
        }

        public string Name { get; }

        public ApplicationPoolProcessModel ProcessModel { get; }

        /// <summary>In IIS, replaces the pool's worker process; no worker process runs here, so the pool simply stays as it is.</summary>
        public void Recycle()
        {
        }
    }

    public sealed class ApplicationPoolProcessModel
    {
        public ProcessModelIdentityType IdentityType { get; internal set; }

        public string UserName { get; internal set; }
    }

    public enum ProcessModelIdentityType
    {
        LocalSystem = 0,
        LocalService = 1,
        NetworkService = 2,
        SpecificUser = 3,
        ApplicationPoolIdentity = 4
    }

    /// <summary>An application's web.config.</summary>
    public sealed class Configuration
    {
        private readonly string path;

        private readonly XDocument document;

        internal Configuration(string path)
        {
            this.path = path;
            document = File.Exists(path) ? XDocument.Load(path) : new XDocument(new XElement("configuration"));
        }

        /// <summary>Section by its path, e.g. "system.webServer/security/requestFiltering".</summary>
        public ConfigurationSection GetSection(string sectionPath)
        {
            XElement element = document.Root;
            foreach (string name in sectionPath.Split('/'))
            {
                // Any missing element on the path is created here, so an unknown section name
                // gives an empty section. The real library instead raises an error for an
                // undeclared section.
                element = ConfigurationElement.Child(element, name);
            }

            return new ConfigurationSection(element);
        }

        internal void Save() => document.Save(path);
    }

    public class ConfigurationElement
    {
        private readonly XElement element;

        internal ConfigurationElement(XElement element)
        {
            this.element = element;
        }

        public object this[string attributeName]
        {
            // Gives the raw attribute text, or null when the attribute is absent. The real indexer
            // gives schema-typed values, such as a bool, and the schema default for an absent
            // attribute.
            get { return (string)element.Attribute(attributeName); }
            set { element.SetAttributeValue(attributeName, value); }
        }

        public ConfigurationElement GetChildElement(string elementName) => new ConfigurationElement(Child(element, elementName));

        internal static XElement Child(XElement parent, string name)
        {
            XElement child = parent.Element(name);
            if (child == null)
            {
                parent.Add(child = new XElement(name));
            }

            return child;
        }
    }

    public sealed class ConfigurationSection : ConfigurationElement
    {
        internal ConfigurationSection(XElement element) : base(element)
        {
        }
    }
}
