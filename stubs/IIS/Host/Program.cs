// Stand-in for IIS hosting a WCF application (.svc activation), and nothing more:
//   IisHost <application folder> <site id> <application name> <port>
// Like IIS/ASP.NET it creates an application domain for the folder with web.config as its
// configuration file and the application ID /LM/W3SVC/<site id>/ROOT/<application name>, loads the
// managed assemblies of the folder, and for each *.svc creates the service host through the Factory its
// ServiceHost directive names, with base address http://127.0.0.1:<port>/<application>/<file>.svc,
// and opens it. The working directory is the application folder, so relative paths in web.config
// resolve there. Runs until Enter or end of input.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Text.RegularExpressions;

namespace NortaVio.Stubs.IisHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.Error.WriteLine("IisHost <application folder> <site id> <application name> <port>");
                return 2;
            }

            string appPath = Path.GetFullPath(args[0]);
            var setup = new AppDomainSetup { ApplicationBase = appPath, ConfigurationFile = Path.Combine(appPath, "web.config") };
            AppDomain domain = AppDomain.CreateDomain(args[2], null, setup);
            domain.SetData(".appId", $"/LM/W3SVC/{args[1]}/ROOT/{args[2]}");
            domain.SetData(".appPath", appPath);
            domain.SetData(".appVPath", "/" + args[2]);
            var application = (Application)domain.CreateInstanceFromAndUnwrap(
                typeof(Application).Assembly.Location, typeof(Application).FullName);
            foreach (string address in application.Start(appPath, args[2], int.Parse(args[3])))
                Console.WriteLine("Listening: " + address);
            Console.WriteLine("Press Enter to stop.");
            Console.In.ReadLine();
            application.Stop();
            return 0;
        }
    }

    /// <summary>The hosted application, living in its own application domain.</summary>
    public class Application : MarshalByRefObject
    {
        private static readonly Regex Directive = new Regex(@"<%@\s*ServiceHost\s(?<attrs>.*?)%>", RegexOptions.Singleline);
        private static readonly Regex Attribute = new Regex(@"(?<name>\w+)\s*=\s*""(?<value>[^""]*)""");
        private static readonly MethodInfo CreateServiceHostMethod = typeof(ServiceHostFactory).GetMethod("CreateServiceHost",
            BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(Type), typeof(Uri[]) }, null);
        private ServiceHostBase[] hosts = new ServiceHostBase[0];

        public string[] Start(string appPath, string appName, int port)
        {
            Environment.CurrentDirectory = appPath;
            foreach (string dll in Directory.GetFiles(appPath, "*.dll").Where(IsManaged))
                Assembly.LoadFrom(dll);

            hosts = Directory.GetFiles(appPath, "*.svc").Select(svc =>
            {
                var attrs = Attribute.Matches(Directive.Match(File.ReadAllText(svc)).Groups["attrs"].Value)
                    .Cast<Match>().ToDictionary(m => m.Groups["name"].Value, m => m.Groups["value"].Value, StringComparer.OrdinalIgnoreCase);
                var factory = attrs.TryGetValue("Factory", out string factoryName)
                    ? (ServiceHostFactory)Activator.CreateInstance(FindType(factoryName), true)
                    : new ServiceHostFactory();
                var baseAddress = new Uri($"http://127.0.0.1:{port}/{appName}/{Path.GetFileName(svc)}");
                // What ServiceHostFactory.CreateServiceHost(string, Uri[]) does under ASP.NET (Mono leaves
                // it unimplemented): resolve the Service type, then CreateServiceHost(Type, Uri[]).
                var host = (ServiceHostBase)CreateServiceHostMethod.Invoke(factory, new object[] { FindType(attrs["Service"]), new[] { baseAddress } });
                host.Open();
                return host;
            }).ToArray();
            return hosts.SelectMany(h => h.Description.Endpoints.Select(e => e.Address.Uri.ToString())).ToArray();
        }

        public void Stop()
        {
            foreach (var host in hosts)
                host.Close();
        }

        // Like IIS, native DLLs of the folder (e.g. Microsoft.Data.SqlClient.SNI.*.dll) are not loaded.
        private static bool IsManaged(string dll)
        {
            try { return AssemblyName.GetAssemblyName(dll) != null; }
            catch (BadImageFormatException) { return false; }
        }

        private static Type FindType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
            ?? throw new TypeLoadException("Тип не найден: " + name);
    }
}
