/*
 * This is an MMC snap-in. Its constructor finds the DSS installation directory by checking four
 * product types in a fixed order and throws if none is installed. It then hooks three
 * assembly-resolve handlers, builds the root node and loads its configuration, and registers the
 * node icons. If loading the configuration fails, the root becomes a plain node that shows the
 * error text. DssResolveEventHandler uses the directory found here to load dependencies from each
 * DSS component's bin folder.
 */
using Microsoft.ManagementConsole;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.MonitoringTool.Controller.Nodes;
using NortaVio.DSS.MonitoringTool.Controller.Properties;
using NortaVio.DSS.MonitoringTool.Configuration.Helpers;
using NortaVio.DSS.MonitoringTool.Controller.Controls.Helpers;

namespace NortaVio.DSS.MonitoringTool.Controller
{
    /// <summary>
    /// MMC-оснастка для задания параметров мониторинга.
    /// </summary>
    [SnapInSettings("{CE255EF6-9E3D-42c8-B725-95CCC761B9D9}", DisplayName = "Задание паметров мониторинга",
        Description = "Установка параметров тестирования")]
    public class MonitoringSnapIn : SnapIn
    {
        /// <summary>
        /// Set only in the constructor, before the resolve handler is registered. The handler
        /// combines it with each entry of searchDirectories.
        /// </summary>
        private readonly string dssInstallDir;
        /// <summary>
        /// Subfolders of the DSS install directory searched in this order, each under a "bin"
        /// folder. The first folder that holds the requested DLL wins.
        /// </summary>
        private readonly List<string> searchDirectories = new List<string>{"SignServer", "STS", "Frontend", "AnalyticsService", "MyDssServerInternal"};
        /// <summary>
        /// Constructs a new instance of this class.
        /// </summary>
        public MonitoringSnapIn()
        {
            // AppContext switches are process-wide and are read by the framework when needed, so
            // this is set before any other work in the constructor.
            AppContext.SetSwitch("Switch.System.IdentityModel.DisableCngCertificate", true);
            // Product types are probed as DSSServer, DSSService, DSSClient, then DSSMinimum, and
            // the first installed one supplies dssInstallDir. If none is installed, the exception
            // stops the snap-in from being created.
            MsiManager dssManager = new MsiManager(MsiManager.ProductType.DSSServer);
            if (dssManager.IsInstalled)
            {
                dssInstallDir = dssManager.InstallDirectory;
            }
            else
            {
                dssManager = new MsiManager(MsiManager.ProductType.DSSService);
                if (dssManager.IsInstalled)
                    dssInstallDir = dssManager.InstallDirectory;
                else
                {
                    dssManager = new MsiManager(MsiManager.ProductType.DSSClient);
                    if (dssManager.IsInstalled)
                        dssInstallDir = dssManager.InstallDirectory;
                    else
                    {
                        dssManager = new MsiManager(MsiManager.ProductType.DSSMinimum);
                        if (dssManager.IsInstalled)
                            dssInstallDir = dssManager.InstallDirectory;
                        else
                            throw new Exception(Resources.DssInstallPathNotResolved);
                    }
                }
            }
           
            var currentDomain = AppDomain.CurrentDomain;
            // The handlers are registered before LoadConfig runs, so assemblies needed while
            // reading the configuration can already be resolved. The DSS handler is added first.
            currentDomain.AssemblyResolve += DssResolveEventHandler;
            currentDomain.AssemblyResolve += AssemblyTestHelper.TestsResolveEventHandler;
            currentDomain.AssemblyResolve += AssemblyContainerHelper.TestsResolveEventHandler;

            // Create the root node
            this.RootNode = new RootNode();
            ((NortaVio.DSS.MonitoringTool.Controller.Nodes.RootNode)this.RootNode).DisplayName = "HealthMonitor";
            // Any exception from LoadConfig is caught here. The RootNode is then replaced by a
            // bare ScopeNode whose only view is a message page holding the exception text.
            try
            {
                ((NortaVio.DSS.MonitoringTool.Controller.Nodes.RootNode)this.RootNode).LoadConfig();
            }
            catch (Exception ex)
            {
                this.RootNode = new ScopeNode();
                this.RootNode.DisplayName = "Ошибка";
                MessageViewDescription msgViewDescription = new MessageViewDescription();
                msgViewDescription.DisplayName = "Ошибка";
                msgViewDescription.Title = "Ошибка при чтении файла конфигурации";
                msgViewDescription.BodyText = string.Format("Произошла ошибка при чтении конфигурации:{0}", ex.Message);
                msgViewDescription.IconId = MessageViewIcon.Error;
                this.RootNode.ViewDescriptions.Add(msgViewDescription);
                // Index 0 is the message view that was just added, the only one on this node.
                this.RootNode.ViewDescriptions.DefaultIndex = 0;
            }
            
            // The order of these Add calls fixes the image indices the nodes use: multimeter 0,
            // note 1, note_error 2, note_ok 3, gear_error 4, gear_ok 5, server 6, server_error 7,
            // server_ok 8, hourglass 9. Inserting or reordering entries shifts every ImageIndex
            // set in the node classes.
            this.SmallImages.Add(Resources.multimeter);
            this.LargeImages.Add(Resources.multimeter);
            this.SmallImages.Add(Resources.note);
            this.LargeImages.Add(Resources.note);
            this.SmallImages.Add(Resources.note_error);
            this.LargeImages.Add(Resources.note_error);
            this.SmallImages.Add(Resources.note_ok);
            this.LargeImages.Add(Resources.note_ok);
            this.SmallImages.Add(Resources.gear_error);
            this.LargeImages.Add(Resources.gear_error);
            this.SmallImages.Add(Resources.gear_ok);
            this.LargeImages.Add(Resources.gear_ok);
            this.SmallImages.Add(Resources.server);
            this.LargeImages.Add(Resources.server);
            this.SmallImages.Add(Resources.server_error);
            this.LargeImages.Add(Resources.server_error);
            this.SmallImages.Add(Resources.server_ok);
            this.LargeImages.Add(Resources.server_ok);
            this.SmallImages.Add(Resources.hourglass);
            this.LargeImages.Add(Resources.hourglass);
        }
        /// <summary>
        /// Прототип для обработчика события AssemblyResolve
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="args">Параметры события. Содержит имя сборки, которую не удалось найти</param>
        /// <returns>Сборка, содержащая зависимости тестов</returns>
        private Assembly DssResolveEventHandler(Object sender, ResolveEventArgs args)
        {
            AssemblyName assmName = new AssemblyName(args.Name);
            // Satellite resource and XmlSerializers assemblies get null at once, so no file lookup
            // is tried for them.
            if (assmName.Name.EndsWith(".resources") || assmName.Name.EndsWith(".XmlSerializers"))
            {
                return null;
            }
            // If an assembly with the exact same full name (name, version, culture, key) is
            // already loaded, it is returned instead of loading a second copy from disk.
            Assembly curAssm =
                AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(
                    x => x.GetName().FullName == assmName.FullName);
            if(curAssm != null)
            {
                return curAssm;
            }

            // For a request named "Foo", this checks <dssInstallDir>\SignServer\bin\Foo.dll, then
            // STS\bin, and so on. Only the simple name is matched, not the version. A LoadFrom
            // failure here is not caught.
            foreach (var searchDirectory in searchDirectories)
            {
                string dirPath = System.IO.Path.Combine(dssInstallDir, searchDirectory, "bin");
                if (System.IO.File.Exists(System.IO.Path.Combine(dirPath, assmName.Name + ".dll")))
                {
                    return Assembly.LoadFrom(System.IO.Path.Combine(dirPath, assmName.Name + ".dll"));
                }
            }

            // Last place searched: a "Dss" folder under the HealthMonitor installation path. Here
            // a load failure is caught and turned into null.
            var dssExtensionDirPath =
                System.IO.Path.Combine(HealthMonitorInstallationPathHelper.GetInstallationPath(), "Dss");
            string dssExtensionPath = System.IO.Path.Combine(dssExtensionDirPath, assmName.Name + ".dll");

            if (System.IO.File.Exists(dssExtensionPath))
            {
                try
                {
                    return Assembly.LoadFrom(dssExtensionPath);
                }
                catch (Exception)
                {
                    return null;
                }
            }

            // Null tells the runtime this handler could not resolve the name.
            return null;
        }
    }
}
