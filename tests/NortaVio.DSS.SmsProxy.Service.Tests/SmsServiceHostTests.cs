/*
 * Starts the SMS proxy service as .svc activation would and calls it over SOAP. The test makes a
 * temp folder, points Mono's registry at it and writes the instance key, then writes the service
 * configuration and a web.config that names it. It creates an application domain with that
 * web.config and an .appId entry, creates HostedApplication inside it, and opens the host at a
 * free loopback address. A typed client sends one SMS, which is read back from the recording
 * plugin inside that domain. A raw SOAP request without a phone number is then expected to return
 * a DssFault. Dispose unloads the domain before deleting the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Xml.Linq;
using Microsoft.Win32;
using Xunit;

namespace NortaVio.DSS.SmsProxy.Service.Tests
{
    /// <summary>
    /// The proxy as .svc activation starts it: an application domain with web.config and the
    /// application ID, the registry instance key, and SmsServiceHostFactory on a loopback address.
    /// </summary>
    public class SmsServiceHostTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "sms-host-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Stays null until the test creates the domain.
        /// </summary>
        private AppDomain domain;

        public void Dispose()
        {
            // Checked because Dispose also runs when the test fails before the domain exists.
            if (domain != null)
                AppDomain.Unload(domain);
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// MarshalByRefObject keeps this object in the new domain, so its calls, and the static
        /// Sent collection it reads, run there.
        /// </summary>
        public class HostedApplication : MarshalByRefObject
        {
            private ServiceHostBase host;

            public void Open(string baseAddress)
            {
                // The factory type is found by name, and the true argument allows a non-public
                // constructor.
                var factory = (ServiceHostFactory)Activator.CreateInstance(
                    typeof(SmsService).Assembly.GetType("NortaVio.DSS.SmsProxy.Service.Host.SmsServiceHostFactory"), true);
                // CreateServiceHost(Type, Uri[]) is protected on ServiceHostFactory, so it is
                // found with the NonPublic flag and invoked on the factory.
                host = (ServiceHostBase)typeof(ServiceHostFactory)
                    .GetMethod("CreateServiceHost", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(Type), typeof(Uri[]) }, null)
                    .Invoke(factory, new object[] { typeof(SmsService), new[] { new Uri(baseAddress) } });
                host.Open();
            }

            /// <summary>
            /// Waits up to 20 seconds for a recorded SMS and returns "phone|text", or null if none
            /// arrives.
            /// </summary>
            public string TakeSms() =>
                RecordingSmsPlugin.Sent.TryTake(out var sms, TimeSpan.FromSeconds(20)) ? sms.Phone + "|" + sms.Text : null;
        }

        [Fact]
        public void SoapCallToTheActivatedServiceSendsTheSmsAndAMissingPhoneIsAFault()
        {
            Directory.CreateDirectory(dir);
            // Mono keeps its registry in files under MONO_REGISTRY_PATH, so this must be set
            // before the key is opened.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(dir, "registry"));
            // The instance key path ends in 1/SmsProxy, the same instance part as the .appId set
            // below.
            using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32)
                       .CreateSubKey(@"SOFTWARE\Wow6432Node\NortaVio\DSS\SmsProxyService\1/SmsProxy"))
                key.SetValue("DisplayName", "SmsProxy");
            string configFile = Path.Combine(dir, "SmsServiceConfiguration.xml");
            new SmsServiceTests().WriteConfiguration(configFile, "TestMessage");
            // The web.config holds one appSetting, ConfigurationFilePath, which points at the file
            // written above.
            new XElement("configuration", new XElement("appSettings",
                new XElement("add", new XAttribute("key", "ConfigurationFilePath"), new XAttribute("value", configFile)))).Save(Path.Combine(dir, "web.config"));

            // ApplicationBase stays the current base directory so the new domain can load the test
            // and service assemblies.
            domain = AppDomain.CreateDomain("SmsProxy", null, new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = Path.Combine(dir, "web.config")
            });
            // .appId is set before anything runs in the domain, so the host sees this application
            // ID when it starts.
            domain.SetData(".appId", "/LM/W3SVC/1/ROOT/SmsProxy");
            var application = (HostedApplication)domain.CreateInstanceAndUnwrap(typeof(HostedApplication).Assembly.FullName, typeof(HostedApplication).FullName);
            // Binding port 0 gives a free port; the listener is stopped so the service host can
            // take the port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string address = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/SmsProxy/SmsService.svc";
            listener.Stop();
            application.Open(address);

            // BasicHttpBinding matches the SOAP 1.1 endpoint the host exposes at this address.
            var client = new ChannelFactory<ISmsService>(new BasicHttpBinding(), address).CreateChannel();
            client.SendMessage("Диск C: заполнен", new Dictionary<string, string> { { "Phone", "+79001234567" } });
            // The recorded text is the sent message with the "NortaVio SMS Proxy: " prefix in
            // front.
            Assert.Equal("+79001234567|NortaVio SMS Proxy: Диск C: заполнен", application.TakeSms());

            // Without Phone: a SOAP fault with the DssFault detail (read raw: Mono's client expects ExceptionDetail).
            var request = new HttpRequestMessage(HttpMethod.Post, address)
            {
                Content = new StringContent("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>" +
                    "<SendMessage xmlns=\"http://sms-proxy.example/services/2018/02/16\"><message>text</message><parameters/></SendMessage>" +
                    "</s:Body></s:Envelope>", Encoding.UTF8, "text/xml")
            };
            // The SOAPAction is the contract namespace followed by ISmsService/SendMessage, which
            // is how the request is dispatched to the operation.
            request.Headers.Add("SOAPAction", "\"http://sms-proxy.example/services/2018/02/16/ISmsService/SendMessage\"");
            HttpResponseMessage response = new HttpClient().SendAsync(request).Result;
            // A SOAP 1.1 fault comes back with HTTP status 500.
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            string fault = response.Content.ReadAsStringAsync().Result;
            Assert.Contains("<DssFault", fault);
            Assert.Contains("Не удалось получить мобильный номер", fault);
        }
    }
}
