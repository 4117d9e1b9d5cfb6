/*
 * Collects what the Burn engine reports during detection and from it picks the installer action
 * that decides which page is shown. The constructor subscribes to the detect events, so it has to
 * run before Engine.Detect. Related bundles are appended as they are reported. On DetectComplete
 * the engine's requested action is merged with DetectedAction and the DetectComplete wait handle
 * is set; subclasses fill in DetectedAction and the detection hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using CommandLine;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace NortaVio.DSS.Bootstrapper.Common
{
    /// <summary>
    /// Обнаружение установленных пакетов и связанных бандлов; по его итогам выбирается действие установщика.
    /// </summary>
    public abstract class PrepareHandler
    {
        /// <summary>
        /// Set only in OnDetectComplete, so until detection ends it holds the enum default INSTALL.
        /// </summary>
        protected Actions bootstrapperAction;
        protected Dictionary<string, PackageInfo> packages = new Dictionary<string, PackageInfo>();
        protected BundleInfo lastFullBundleInfo;
        protected BundleInfo lastPatchBundleInfo;
        /// <summary>
        /// One entry per DetectRelatedBundle event, in the order the engine reports them.
        /// </summary>
        protected List<BundleInfo> RelatedBundleInfo = new List<BundleInfo>();

        /// <summary>
        /// Устанавливается по окончании обнаружения.
        /// </summary>
        protected ManualResetEvent DetectComplete = new ManualResetEvent(false);

        protected PrepareHandler(BootstrapperApplication ba)
        {
            Bootstrapper = ba;
            ba.DetectRelatedBundle += (s, e) => RelatedBundleInfo.Add(
                new BundleInfo { Version = e.Version, Operation = e.Operation, RelationType = e.RelationType });
            ba.DetectRelatedMsiPackage += OnDetectRelatedMsiPackage;
            ba.DetectPackageComplete += OnDetectPackageComplete;
            ba.DetectComplete += OnDetectComplete;
        }

        public BootstrapperApplication Bootstrapper { get; private set; }

        public Actions DetectedAction { get; protected set; }

        public BundleInfo LastFullBundleInfo { get { return lastFullBundleInfo; } }

        public Dictionary<string, PackageInfo> Packages { get { return packages; } }

        /// <summary>
        /// Установка без интерфейса пользователя.
        /// </summary>
        public bool Quiet
        {
            // Embedded display also counts as quiet, so ExecuteError shows no message box in that
            // mode.
            get { return Bootstrapper.Command.Display == Display.None || Bootstrapper.Command.Display == Display.Embedded; }
        }

        /// <summary>
        /// Действие для выбора страницы: удаление, если его запросил движок (в том числе связанный бандл);
        /// обновление только при найденном связанном бандле.
        /// </summary>
        public Actions Action
        {
            get
            {
                if (Bootstrapper.Command.Action == LaunchAction.Uninstall)
                {
                    return Actions.REMOVE;
                }

                // Example: with a full bundle recorded and a merged action of InstallUpdate the
                // result is UPGRADE; with no such bundle InstallUpdate is returned unchanged.
                if (lastFullBundleInfo != null
                    && (bootstrapperAction == Actions.InstallUpdate || bootstrapperAction == Actions.InstallOrUpdateMaintenance))
                {
                    return Actions.UPGRADE;
                }

                return bootstrapperAction;
            }
        }

        /// <summary>
        /// Заполняет логические свойства с атрибутом [Option] по ключам командной строки (-name или /name).
        /// </summary>
        public void ParseArguments(string[] args)
        {
            // Walks the public properties of the runtime type, so options declared on a subclass
            // are filled too; only bool properties carrying an OptionAttribute are touched, and
            // each needs a setter.
            foreach (var property in GetType().GetProperties())
            {
                var option = (OptionAttribute)Attribute.GetCustomAttribute(property, typeof(OptionAttribute));
                if (option != null && property.PropertyType == typeof(bool))
                {
                    // All leading '-' and '/' are stripped and the name is compared
                    // case-insensitively: "/Silent", "--silent" and "silent" all match LongName
                    // "silent", while "/silent=1" does not.
                    bool isSet = args.Any(a => a.TrimStart('-', '/').Equals(option.LongName, StringComparison.OrdinalIgnoreCase));
                    // An option whose Default is true stays true even when absent, so such a
                    // switch cannot be turned off from the command line.
                    property.SetValue(this, isSet || Equals(option.Default, true));
                }
            }
        }

        /// <summary>
        /// Действие, запрошенное движком, с учетом обнаруженного.
        /// </summary>
        protected Actions MergeActions()
        {
            // Engine-requested Uninstall and Modify override detection; any other launch action
            // falls back to DetectedAction.
            switch (Bootstrapper.Command.Action)
            {
                case LaunchAction.Uninstall:
                    return Actions.Uninstall;
                case LaunchAction.Modify:
                    return Actions.Modify;
                default:
                    return DetectedAction;
            }
        }

        /// <summary>
        /// Записывает ошибку в журнал и, если есть интерфейс, показывает ее пользователю.
        /// </summary>
        protected void ExecuteError(object sender, ErrorEventArgs e)
        {
            Bootstrapper.Engine.Log(LogLevel.Error, string.Format("ERROR: {0} {1}", e.ErrorCode, e.ErrorMessage));
            if (!Quiet)
            {
                MessageBox.Show(e.ErrorMessage, "Ошибка установки", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public virtual string GetInstallLocation()
        {
            return Bootstrapper.Engine.StringVariables["INSTALLLOCATION"];
        }

        protected virtual void OnDetectRelatedMsiPackage(object sender, DetectRelatedMsiPackageEventArgs e)
        {
        }

        protected virtual void OnDetectPackageComplete(object sender, DetectPackageCompleteEventArgs e)
        {
        }

        /// <summary>
        /// bootstrapperAction is merged before the event is set, so anyone waiting on
        /// DetectComplete reads the final action; an override that skips the base call leaves both
        /// undone.
        /// </summary>
        protected virtual void OnDetectComplete(object sender, DetectCompleteEventArgs e)
        {
            bootstrapperAction = MergeActions();
            DetectComplete.Set();
        }
    }
}
