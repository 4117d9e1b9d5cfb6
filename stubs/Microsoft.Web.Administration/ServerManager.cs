// Stand-in for IIS's Microsoft.Web.Administration (IIS configuration API), which is not served here.
// ServerManager reads the sites and applications of an IIS applicationHost.config file: the path in the
// environment variable APPLICATIONHOST_CONFIG, else %windir%\System32\inetsrv\config\applicationHost.config.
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

            XElement sites = XDocument.Load(path).Root?.Element("system.applicationHost")?.Element("sites");
            Sites = (sites == null ? Enumerable.Empty<XElement>() : sites.Elements("site")).Select(s => new Site(s)).ToList();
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
            Bindings = (site.Element("bindings")?.Elements("binding") ?? Enumerable.Empty<XElement>()).Select(b => new Binding(b)).ToList();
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
        }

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
}
