/*
 * Builds the list of steps that run before an upgrade, then moves on to the progress page. The
 * constructor sets the captions, the icon and an empty results collection. Page_Loaded reads the
 * install location and the previous bundle version from the prepare handler. It then fills the
 * collection with a service-stop step, an optional configuration backup and a test-assembly
 * backup, in that order. The page binds to itself through DataContext.
 */
namespace NortaVio.DSS.Bootstrapper.HmWixBA.Pages
{
    using System.Windows;
    using System.Windows.Controls;

    using NortaVio.DSS.Bootstrapper.Common;
    using NortaVio.DSS.Bootstrapper.Common.Pages;
    using NortaVio.DSS.Bootstrapper.HmWixBA.Handlers;
    using NortaVio.DSS.Bootstrapper.HmWixBA.Process;

    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    internal class CheckBeforeUpgradePage : ProcessInstancePage
    {
        public CheckBeforeUpgradePage()
        {
            this.InitializeComponent();
            this.DataContext = this;

            // Starts empty. Every step in it is added by Page_Loaded.
            this.results = new System.Collections.ObjectModel.ObservableCollection<
                Common.ProcessInstanceViewItem>();
            this.DescriptionTxtBlock.Text = "Подготовка к обновлению";
            this.PageCaptionImage.Source = Common.NativeGUIWin32.ToBitmapSource(
                Common.Properties.Resources.server_new_48);

            this.RemoveButton.Text = "Выполнить";
            this.RemoveButton.Image = Common.Properties.Resources.refresh_16;

            this.ErrMsgTextBlock.Text = Common.Properties.Resources.ERRMSG_INSTANCES_UPGRADE;
        }

        protected override Page GetNextPage()
        {
            string msg = string.Format(
                "UI info: Page {0} go next to ProgressPage",
                this.GetType());
            ((MainView)this.Parent).InstHandler.Bootstrapper.Engine.Log(LogLevel.Standard, msg);

            // Logs the transition and returns a new progress page. No state from this page is
            // passed to it.
            return new HmProgressPage();
        }

        protected override void Page_Loaded(object sender, RoutedEventArgs e)
        {
            this.BackButton.Visibility = Visibility.Hidden;

            MainView mw = (MainView)this.Parent;

            Engine engine = mw.InstHandler.Bootstrapper.Engine;
            HmPrepareHandler prepareHandler = (HmPrepareHandler)mw.PHandler;
            Constants.Components installedConponenets = prepareHandler.InstalledPackages;
            string installLocation = prepareHandler.GetInstallLocation();
            // Without a location, every path below would be relative, because Path.Combine("",
            // @"HealthMonitor\") yields "HealthMonitor\". The page logs the problem and throws
            // before adding any step.
            if (string.IsNullOrEmpty(installLocation))
            {
                prepareHandler.Bootstrapper.Engine.Log(
                    LogLevel.Standard,
                    "ERROR: CheckNonVersionFiles: get install location return empty path");
                throw new System.InvalidOperationException("Не удалось определить путь установки.");
            }

            this.results.Add(
                new CheckServiceIsRunningAndStopViewItem("DssHealthMonitor", "Проверка службы Центра Мониторинга"));

            var version = mw.PHandler.LastFullBundleInfo.Version;
            // Example: a previous version of 1.0.2000.0 compares below 1.0.2468.0, so the two
            // config files are backed up. Version 1.0.2468.0 or later skips this step. The
            // trailing backslash matters because ConfigurationBackUpHelper appends file names by
            // plain string concatenation.
            if (version.CompareTo(new System.Version(1, 0, 2468, 0)) < 0) // упгрейд с версии < 2.0 
            {
                this.results.Add(
                    new BackupConfigFilesViewItem(
                        System.IO.Path.Combine(installLocation, @"HealthMonitor\"),
                        "Резервирование файлов конфигурации"));
            }

            // Always added, and the version string names the backup subfolder. For example,
            // location C:\App and version 1.0.2000.0 copy the files in C:\App\HealthMonitor\Tests
            // into C:\App\HealthMonitor\Tests\1.0.2000.0.
            this.results.Add(
                new BackupDssTestFilesViewItem(
                    version.ToString(),
                    System.IO.Path.Combine(installLocation, @"HealthMonitor\"),
                    "Резервирование сборок с тестами DSS"));
        }
    }
}
