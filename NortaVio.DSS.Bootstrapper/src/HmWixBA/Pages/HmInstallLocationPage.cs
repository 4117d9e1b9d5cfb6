/*
 * Location page for a first install. It hides Back and makes its click a no-op. The install button
 * stores the chosen folder and the HealthMonitor selection in engine variables before showing the
 * confirm page.
 */
namespace NortaVio.DSS.Bootstrapper.HmWixBA.Pages
{
    using System.Windows;
    using System.Windows.Controls;

    using NortaVio.DSS.Bootstrapper.Common;
    using NortaVio.DSS.Bootstrapper.Common.Pages;
    using NortaVio.DSS.Bootstrapper.HmWixBA.Constants;
    using NortaVio.DSS.Bootstrapper.HmWixBA.Properties;

    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    internal class HmInstallLocationPage : InstallLocationPage
    {
        protected override void Page_Loaded(object sender, RoutedEventArgs e)
        {
            base.Page_Loaded(sender, e);
            this.BackButton.Visibility = Visibility.Hidden;
            // Runs after base.Page_Loaded, so the hint text the base set already contains "DSS" to
            // replace.
            this.InstallLocationHintTxt.Text = this.InstallLocationHintTxt.Text.Replace("DSS", "HealthMonitor");
        }

        /// <summary>
        /// Left empty, so the hidden Back button has no effect even if it is triggered.
        /// </summary>
        protected override void BackButton_Click(object sender, RoutedEventArgs e)
        {
        }

        protected override void FirstInstallButton_Click(object sender, RoutedEventArgs e)
        {
            var mw = (MainView)this.Parent;

            string msg = string.Format("UI info: Page {0} go next to ConfirmPage", this.GetType());
            mw.InstHandler.Bootstrapper.Engine.Log(LogLevel.Standard, msg);

            // manage prepared components for install
            mw.PHandler.Bootstrapper.Engine.StringVariables["INSTALLLOCATION"] = InstallDirTxtBox.Text;
            // Marks HealthMonitor as selected for the install. The folder above is taken from the
            // text box as typed.
            mw.PHandler.Bootstrapper.Engine.NumericVariables["cb_HealthMonitor"] = 1;

            mw.Content = new HmConfirmPage();
        }
    }
}
