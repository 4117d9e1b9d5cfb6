/*
 * Builds a temporary install of the monitoring snap-in in a temp folder, registers it under
 * uninstall keys in Mono's file-backed registry, and writes its exe config and mode config. A
 * local HTTP listener answers every request with 200, so the HTTP availability tests pass. Each
 * test works through the snap-in's root node, triggering actions, renames or view setup, then
 * reads the mode config back with Saved to check what was written. Dispose closes the listener,
 * deletes both registry keys and removes the temp folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using Microsoft.Win32;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Controller;
using NortaVio.DSS.MonitoringTool.Controller.Actions;
using NortaVio.DSS.MonitoringTool.Controller.Controls;
using NortaVio.DSS.MonitoringTool.Controller.Forms;
using NortaVio.DSS.MonitoringTool.Controller.Nodes;
using NortaVio.DSS.MonitoringTool.Configuration.Helpers;
using NortaVio.DSS.MonitoringTool.Tester.Test;
using Xunit;
using MmcAction = Microsoft.ManagementConsole.Action;

namespace NortaVio.DSS.MonitoringTool.Controller.Tests
{
    /// <summary>
    /// The snap-in on a Health Monitor install in a temp folder (registered in Mono's file-backed registry):
    /// tests "a" and "b", container "DSS1" of type DssControl using "a".
    /// </summary>
    public class ConsoleNodeTests : IDisposable
    {
        /// <summary>
        /// Full type name of the HTTP test, used both in the config XML and in TestConfiguration
        /// objects so both resolve to the same test type.
        /// </summary>
        private const string HttpTest = "NortaVio.DSS.MonitoringTool.Tester.Test.SimpleHttpAvailabilityTest";
        /// <summary>
        /// Uninstall key prefix under LocalMachine; each key gets a fresh braced GUID so every
        /// instance writes its own keys.
        /// </summary>
        private const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        /// <summary>
        /// Data contract namespace of the configuration types; the c: prefix in the written XML and
        /// the names Saved reads both use it.
        /// </summary>
        private const string Cfg = "http://schemas.datacontract.org/2004/07/NortaVio.DSS.MonitoringTool.Configuration";
        /// <summary>
        /// A unique folder per instance; xUnit builds one instance per test, so tests share no
        /// files.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "hm-console-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Two keys, one for the monitoring install and one for the server product, both pointing
        /// at the same root.
        /// </summary>
        private readonly string[] keys = { Uninstall + Guid.NewGuid().ToString("B"), Uninstall + Guid.NewGuid().ToString("B") };
        private readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Port chosen by FreePort when the instance is built; the listener and every Address
        /// parameter use this url.
        /// </summary>
        private readonly string url = $"http://127.0.0.1:{FreePort()}/";
        private readonly RootNode rootNode;

        private string Folder => Path.Combine(root, "HealthMonitor");

        private string ModeConfig => Path.Combine(Folder, "DefaultModeConfig.xml");

        public ConsoleNodeTests()
        {
            Directory.CreateDirectory(Folder);
            // Set before any key is written, so both registry keys land inside this test's own
            // folder and are removed with it.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(root, "registry"));
            Register(keys[0], "HealthMonitor");
            Register(keys[1], "DSSServer");
            // The tester and snap-in assemblies are copied next to the exe config in the install
            // folder.
            foreach (var assembly in new[] { typeof(TestBase).Assembly, typeof(MonitoringSnapIn).Assembly })
            {
                File.Copy(assembly.Location, Path.Combine(Folder, Path.GetFileName(assembly.Location)));
            }

            // App settings select Default mode and name both mode config files; Licence is an
            // empty JSON array.
            File.WriteAllText(Path.Combine(Folder, "NortaVio.DSS.MonitoringTool.exe.config"),
                "<configuration><appSettings><add key=\"MonitoringMode\" value=\"Default\" />" +
                "<add key=\"DefaultModeConfigFileName\" value=\"DefaultModeConfig.xml\" />" +
                "<add key=\"MinModeConfigFileName\" value=\"MinModeConfig.xml\" /><add key=\"Licence\" value=\"[]\" />" +
                "</appSettings></configuration>");
            // Local helper producing one HTTP test entry whose Address is this instance's listener
            // url.
            string test(string name) => $"<c:TestConfiguration><c:TestName>{name}</c:TestName><c:TestType>{HttpTest}</c:TestType><c:testParams>" +
                $"<a:KeyValueOfstringstring><a:Key>Address</a:Key><a:Value>{url}</a:Value></a:KeyValueOfstringstring></c:testParams></c:TestConfiguration>";
            // Mode config with one active container DSS1 that references test a, plus tests a and
            // b; mail and the web service are off.
            File.WriteAllText(ModeConfig, "<InstanceConfiguration Version=\"3\" LastModifiedDate=\"\">" +
                $"<MonitoringToolConfiguration xmlns=\"http://dss.vendor.example/services/configuration/2015/01/\" xmlns:c=\"{Cfg}\" xmlns:a=\"http://schemas.microsoft.com/2003/10/Serialization/Arrays\">" +
                "<EnableMail>false</EnableMail><EnableWebService>false</EnableWebService><TestContainerConfigurations><c:TestContainerConfiguration>" +
                $"<c:Active>true</c:Active><c:ContainerName>DSS1</c:ContainerName><c:ContainerType>{typeof(DssControl).FullName}</c:ContainerType>" +
                "<c:tests><a:string>a</a:string></c:tests></c:TestContainerConfiguration></TestContainerConfigurations>" +
                $"<TestingDeltaMinutes>5</TestingDeltaMinutes><TestsConfigurations>{test("a")}{test("b")}</TestsConfigurations>" +
                "<WebServiceAddress>http://127.0.0.1:8085/HealthMonitor</WebServiceAddress><mailConfiguration><MailLogDict/></mailConfiguration>" +
                "</MonitoringToolConfiguration></InstanceConfiguration>");

            // The listener starts before the snap-in is built, so any test run against url gets an
            // answer.
            listener.Prefixes.Add(url);
            listener.Start();
            listener.BeginGetContext(Answer, null);
            // Building the snap-in reads the install just written, so every step above has to come
            // first.
            rootNode = (RootNode)new MonitoringSnapIn().RootNode;
        }

        public void Dispose()
        {
            listener.Close();
            foreach (var key in keys)
            {
                // Passing false means a key that is already gone does not fail Dispose.
                Registry.LocalMachine.DeleteSubKeyTree(key, false);
            }

            // Deletes the whole temp tree, the registry folder included.
            Directory.Delete(root, true);
        }

        private void Register(string key, string product)
        {
            using (var entry = Registry.LocalMachine.CreateSubKey(key))
            {
                entry.SetValue("DisplayName", product);
                // InstallLocation is the temp root; the install folder sits beneath it.
                entry.SetValue("InstallLocation", root);
                entry.SetValue("DisplayVersion", "1.17.0.91");
            }
        }

        /// <summary>
        /// Takes one request and queues the next wait before replying, so the listener keeps
        /// serving, then answers 200 with an empty body. Exceptions are swallowed because
        /// EndGetContext throws once Dispose has closed the listener.
        /// </summary>
        private void Answer(IAsyncResult ar)
        {
            try
            {
                var context = listener.EndGetContext(ar);
                listener.BeginGetContext(Answer, null);
                context.Response.StatusCode = 200;
                context.Response.Close();
            }
            catch (Exception) { }
        }

        private static int FreePort()
        {
            // Binding port 0 lets the OS pick a free port, which is read and then released; it is
            // only free at that moment, not reserved.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// HTTP test against the local listener, with a TimeOut parameter of 10.
        /// </summary>
        private TestConfiguration Http(string name) => new TestConfiguration
        {
            TestName = name,
            TestType = HttpTest,
            TestParams = new Dictionary<string, string> { { "Address", url }, { "TimeOut", "10" } }
        };

        /// <summary>
        /// Triggers a node's action the way the console does, identified only by its tag, with
        /// empty display name and description and image index 0.
        /// </summary>
        private static void Act(Microsoft.ManagementConsole.ScopeNode node, string tag) => node.DoAction(new MmcAction("", "", 0, tag));

        /// <summary>
        /// Single throws unless exactly one child of type T has that display name.
        /// </summary>
        private T Child<T>(Microsoft.ManagementConsole.ScopeNode parent, string name) where T : Microsoft.ManagementConsole.ScopeNode =>
            parent.Children.OfType<T>().Single(x => x.DisplayName == name);

        /// <summary>Container name -> its tests, and the test names, as the mode config file holds them.</summary>
        private (Dictionary<string, string[]> Containers, string[] Tests) Saved()
        {
            // Reloads the file on each call, so it always sees the latest write.
            var doc = XDocument.Load(ModeConfig);
            XNamespace c = Cfg;
            // Maps each container name to its test names in file order, and ToDictionary throws on
            // a repeated container name; test names come from every TestName element.
            return (doc.Descendants(c + "TestContainerConfiguration").ToDictionary(
                        x => x.Element(c + "ContainerName").Value, x => x.Element(c + "tests").Elements().Select(t => t.Value).ToArray()),
                    doc.Descendants(c + "TestName").Select(x => x.Value).ToArray());
        }

        [Fact]
        public void ConfigurationWithMailOffKeepsItsCredentialsAndLogsThroughACancelledEditAndASave()
        {
            // Mail is off in the mode config; the credentials are a user's.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SmsConfig.xml"), Path.Combine(Folder, "SmsConfig.xml"));
            // The mail settings are changed on the manager's live configuration before the view
            // opens, so the form loads them.
            var mail = rootNode.ConfigurationNode.GetManager().MailConfiguration;
            mail.SetDefaultValues();
            mail.SmtpUsername = "user";
            mail.SmtpPassword = "pw";
            mail.MailLogDict = new Dictionary<string, List<int>> { { "application", new List<int> { 1 } } };
            // Opens the configuration node's form view the way the host does: create the view type
            // through its non-public constructor, attach node and description, then initialize.
            var description = (Microsoft.ManagementConsole.FormViewDescription)rootNode.ConfigurationNode.ViewDescriptions[0];
            var view = (Microsoft.ManagementConsole.FormView)Activator.CreateInstance(description.ViewType, true);
            view.ScopeNode = rootNode.ConfigurationNode;
            view.Description = description;
            view.DoInitialize();
            var control = (ConfigurationControl)view.Control;
            // Reflection helpers reach the form's private controls and click handlers by name.
            T field<T>(string name) => (T)typeof(ConfigurationControl).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(control);
            void click(string name) => typeof(ConfigurationControl).GetMethod(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(control, new object[] { null, EventArgs.Empty });

            // The edit dialog is closed without "Изменить". Selection needs the list's handle.
            var logs = field<System.Windows.Forms.ListView>("logsListView");
            // Reading Handle forces the handle to be created.
            Assert.NotEqual(IntPtr.Zero, logs.Handle);
            logs.Items[0].Selected = true;
            // Closes the edit form at the next idle tick of its modal loop, so the click returns
            // as though the user cancelled.
            EventHandler cancel = (s, e) => System.Windows.Forms.Application.OpenForms.OfType<AddMonitoringLogForm>().FirstOrDefault()?.Close();
            System.Windows.Forms.Application.Idle += cancel;
            click("EditLogButoonClick");
            // Unhooked at once so later idle events close nothing.
            System.Windows.Forms.Application.Idle -= cancel;
            // The port box is not checked while mail is off.
            field<System.Windows.Forms.TextBox>("smtpPortTextBox").Text = "x";
            // With mail off the save is expected to keep the user name and the one log key, and to
            // write port 25 rather than the x typed in the box.
            click("SaveButtonClick");

            var saved = XDocument.Load(ModeConfig).Descendants().Single(x => x.Name.LocalName == "mailConfiguration");
            Assert.Equal("user", saved.Elements().Single(x => x.Name.LocalName == "SmtpUsername").Value);
            Assert.Equal("25", saved.Elements().Single(x => x.Name.LocalName == "SmtpPort").Value);
            Assert.Equal(new[] { "application" }, saved.Descendants().Where(x => x.Name.LocalName == "Key").Select(x => x.Value));
        }

        [Fact]
        public void CopyAndDeleteOfContainersRewriteTheConfigAndKeepTestReferences()
        {
            var tests = rootNode.TestListNode;
            // DSS1 references a, so a cannot be deleted; nothing references b.
            Assert.False(tests.CanDeleteTest("a"));
            Assert.True(tests.CanDeleteTest("b"));

            // Copying DSS1 names the copy DSS11 with the same test list, and the file is rewritten
            // at once.
            Act(Child<TestContainerNode>(rootNode.TestContainerListNode, "DSS1"), "CopyDss");
            var saved = Saved();
            Assert.Equal(new[] { "DSS1", "DSS11" }, saved.Containers.Keys);
            Assert.Equal(new[] { "a" }, saved.Containers["DSS11"]);

            // Deleting DSS1 leaves DSS11, which still references a, so a stays undeletable.
            Act(Child<TestContainerNode>(rootNode.TestContainerListNode, "DSS1"), "DeleteDss");
            Assert.Equal(new[] { "DSS11" }, Saved().Containers.Keys);
            Assert.False(tests.CanDeleteTest("a"));

            // Once no container references a, it can be deleted, and the file then lists only b.
            Act(Child<TestContainerNode>(rootNode.TestContainerListNode, "DSS11"), "DeleteDss");
            Assert.Empty(Saved().Containers);
            Assert.True(tests.CanDeleteTest("a"));
            Act(Child<TestNode>(tests, "a"), "DeleteTest");
            Assert.Equal(new[] { "b" }, Saved().Tests);
        }

        [Fact]
        public void RenamedTestIsSavedUnderItsNewNameAlsoInItsContainer()
        {
            var node = Child<TestNode>(rootNode.TestListNode, "a");
            // Rename has to be enabled on the test node before DoRename is called.
            Assert.True(node.EnabledStandardVerbs.HasFlag(Microsoft.ManagementConsole.StandardVerbs.Rename));
            // The new name c replaces a both in the test list and in DSS1's reference, keeping its
            // position.
            node.DoRename("c");
            var saved = Saved();
            Assert.Equal(new[] { "c", "b" }, saved.Tests);
            Assert.Equal(new[] { "c" }, saved.Containers["DSS1"]);
        }

        [Fact]
        public void CopiedTestsAreSavedAndNewTestsOnlyOnceReady()
        {
            var tests = rootNode.TestListNode;
            // Copying b yields b1, which is appended and saved at once.
            Act(Child<TestNode>(tests, "b"), "CopyTest");
            Assert.Equal(new[] { "a", "b", "b1" }, Saved().Tests);

            // A test with parameters stays out of the file until its parameters are saved; one without is written at once.
            tests.AddTest(new TestConfiguration { TestType = HttpTest }.GetTestObject());
            tests.AddTest(new TestConfiguration { TestType = "NortaVio.DSS.MonitoringTool.Tester.Test.EndpointTest" }.GetTestObject());
            var names = tests.GetChildrenNames();
            // Five nodes but four saved, a, b, b1 and the endpoint test; the new HTTP test is held
            // back.
            Assert.Equal(5, names.Count);
            Assert.Equal(4, Saved().Tests.Length);
            // Finds the unsaved HTTP test by elimination, since its generated name is not known
            // beforehand.
            var http = names.Single(x => x != "a" && x != "b" && x != "b1" && Saved().Tests.All(t => t != x));
            // Marking it ready and then writing the config adds it to the file.
            tests.ChangeReadyTestProperty(http, true);
            rootNode.WriteConfig();
            Assert.Contains(http, Saved().Tests);
        }

        [Fact]
        public void ViewedTestIsSavedOnlyWithItsParameters()
        {
            var tests = rootNode.TestListNode;
            tests.AddTest(new TestConfiguration { TestType = HttpTest }.GetTestObject());
            // Views are opened for a and for the new HTTP test, but not for b.
            foreach (var node in tests.Children.OfType<TestNode>().Where(x => x.DisplayName != "b"))
            {
                // Opens the node's view as the MMC host does when the node is selected.
                var description = (Microsoft.ManagementConsole.FormViewDescription)node.ViewDescriptions[node.ViewDescriptions.DefaultIndex];
                var view = (Microsoft.ManagementConsole.FormView)Activator.CreateInstance(description.ViewType, true);
                view.ScopeNode = node;
                view.Description = description;
                view.DoInitialize();
            }

            rootNode.WriteConfig();
            // The new HTTP test was viewed but its parameters were never saved, so the file still
            // holds only a and b.
            Assert.Equal(new[] { "a", "b" }, Saved().Tests);
        }

        [Fact]
        public void AddedContainerIsSavedWithTheDssParameters()
        {
            using (var control = new DssControl())
            {
                // The control is disposed after adding; the container it produced stays in the
                // list.
                rootNode.TestContainerListNode.AddContainer(control);
            }

            rootNode.WriteConfig();
            // The added container is named DSS and carries the DSS control's parameters, including
            // TestUserPassword.
            var container = rootNode.TestContainerListNode.GetContainerCollection().Single(x => x.ContainerName == "DSS");
            Assert.Equal(typeof(DssControl).FullName, container.ContainerType);
            Assert.Contains("TestUserPassword", container.ContainerParams.Keys);
            // The new container is written after DSS1.
            Assert.Equal(new[] { "DSS1", "DSS" }, Saved().Containers.Keys);
        }

        [Fact]
        public void RunTestActionRunsTheContainersTestsAndTheFormListsTheResults()
        {
            var container = rootNode.TestContainerListNode.GetContainerCollection().Single();
            // Adds b and a test named closed to DSS1 in memory only; closed points at a second
            // free port with no listener, so it fails.
            container.Tests.Add("b");
            var closed = Http("closed");
            closed.TestParams["Address"] = $"http://127.0.0.1:{FreePort()}/";
            container.Tests.Add("closed");
            var action = new RunTestAction(rootNode.TestListNode.GetReadyTestCollection().Concat(new[] { closed }).ToList(), container, null);

            action.Run();

            // IsSuccess is expected true even though one test failed.
            Assert.True(action.IsSuccess);
            var results = action.TestResults["DSS1"];
            // Results are keyed by container name and follow the container's test order: a, b,
            // closed.
            Assert.Equal(new[] { "a", "b", "closed" }, results.Select(x => x.GetTestName()));
            Assert.Equal(new[] { true, true, false }, results.Select(x => x.GetResult().Completed));
            // The form shows one list row per result, three here.
            using (var form = new TestingForm("DSS1", action.TestResults))
            {
                Assert.Equal(3, form.Controls.OfType<System.Windows.Forms.ListView>().Single().Items.Count);
            }
        }
    }
}
