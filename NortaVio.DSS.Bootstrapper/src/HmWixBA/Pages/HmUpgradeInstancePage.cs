/*
 * Runs the post-upgrade steps for HealthMonitor, then moves to the finish page. Page_Loaded takes
 * the steps from two sources. The previous bundle version turns on configuration migration for
 * versions below 1.0.2468.0. Each package's planned operation adds steps only when the
 * HealthMonitor MSI is minor-updated or major-upgraded. The filled results collection is then left
 * to the base Page_Loaded, and other packages and operations are only logged.
 */
using NortaVio.DSS.Bootstrapper.Common;
using NortaVio.DSS.Bootstrapper.HmWixBA.Process;

namespace NortaVio.DSS.Bootstrapper.HmWixBA.Pages
{
    using NortaVio.DSS.Bootstrapper.Common.Pages;

    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
    using System.Windows;
    using System.Windows.Controls;

    internal class HmUpgradeInstancePage: ProcessInstancePage
    {
        public HmUpgradeInstancePage()
        {
            this.InitializeComponent();
            this.DataContext = this;

            // Starts empty; every entry comes from Page_Loaded.
            this.results = new System.Collections.ObjectModel.ObservableCollection<ProcessInstanceViewItem>();
            this.DescriptionTxtBlock.Text = "Обновление Центра Мониторинга";
            this.PageCaptionImage.Source = NativeGUIWin32.ToBitmapSource(Common.Properties.Resources.server_new_48);

            this.RemoveButton.Text = "Обновить";
            this.RemoveButton.Image = Common.Properties.Resources.refresh_16;

            this.ErrMsgTextBlock.Text = Common.Properties.Resources.ERRMSG_INSTANCES_UPGRADE;
        }

        protected override Page GetNextPage()
        {
            string msg = string.Format("UI info: Page {0} go next to FinishPage", this.GetType());
            ((MainView)this.Parent).InstHandler.Bootstrapper.Engine.Log(LogLevel.Standard, msg);

            return new HmFinishPage();
        }

        protected override void Page_Loaded(object sender, RoutedEventArgs e)
        {
            this.BackButton.Visibility = Visibility.Hidden;

            // The cast to HmMainView means this page must be hosted directly by that window. Any
            // other parent makes the cast throw InvalidCastException.
            HmMainView mv = (HmMainView)this.Parent;
            
            Engine engine = mv.InstHandler.Bootstrapper.Engine;

            // проверка, не upgrade ли это с первоначальной установки (нужно перемигрировать конфигурацию)
            var bundleInfo = mv.PHandler.LastFullBundleInfo;
            bool newConfTypeUpgrade = false;
            // Example: previous bundle 1.0.1900.0 sets newConfTypeUpgrade, while 1.0.2468.0 or
            // higher leaves it false. With no previous bundle info, the check is skipped and no
            // migration is planned.
            if (bundleInfo != null && bundleInfo.Version.CompareTo(new System.Version(1, 0, 2468, 0)) < 0) // упгрейд с версии < 2.0 
            {
                engine.Log(LogLevel.Standard,string.Format("UI INFO: detect upgrade before Version 2.0. Version {0}", bundleInfo.Version));
                newConfTypeUpgrade = true;
            }

            // Passed to the migration step as is. A null value makes Path.Combine throw inside
            // that step's try block, which reports it as the step's error.
            string installLocation = mv.PHandler.GetInstallLocation();
            foreach (var kvp in mv.PHandler.Packages)
            {
                switch (kvp.Value.Operation)
                {
                    case RelatedOperation.MinorUpdate:
                    case RelatedOperation.MajorUpgrade:
                        {
                            string packageId = kvp.Key;
                            // Matches the exact package id, case-sensitively. Other upgraded
                            // packages get no steps, only a log line.
                            if (packageId == "dss.healthmonitor_msi")
                            {
                                // Migration is added before the service start, so it comes first
                                // in the list, ahead of starting DssHealthMonitor.
                                if (newConfTypeUpgrade)
                                {
                                    this.results.Add(
                                        new ConfigurationMigrationViewItem(
                                            "Утилита мониторинга: Конфигурация",
                                            installLocation));
                                }

                                this.results.Add(
                                    new CheckServiceAndRunViewItem(
                                        "DssHealthMonitor",
                                        "Утилита мониторинга: Запуск службы"));
                            }
                            else
                            {
                                engine.Log(
                                    LogLevel.Standard,
                                    string.Format("UI INFO: upgrade instance page: skip upgrade component {0}", kvp.Key));
                            }

                            break;
                        }

                    case RelatedOperation.Remove:
                        {
                            engine.Log(
                                LogLevel.Standard,
                                string.Format("UI INFO: upgrade instance page: skip remove component {0}", kvp.Key));
                            break;
                        }

                    case RelatedOperation.Install:
                        {
                            engine.Log(
                                LogLevel.Standard,
                                string.Format("UI INFO: upgrade instance page: skip install component {0}", kvp.Key));
                            break;
                        }

                    default:
                        {
                            engine.Log(
                                LogLevel.Standard,
                                string.Format(
                                    "UI INFO: upgrade instance page: skip operation {0} for component {1}",
                                    kvp.Value.Operation,
                                    kvp.Key));
                            break;
                        }
                }
            }

            // Called last, so the base handler runs with every step already in results.
            base.Page_Loaded(sender, e);
        }

    }
}
