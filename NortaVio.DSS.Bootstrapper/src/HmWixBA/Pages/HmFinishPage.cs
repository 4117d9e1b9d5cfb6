/*
 * Reuses the shared finish page. After the base fills in the finish and error texts, it replaces
 * the product name "DSS" in both with this product's name.
 */
namespace NortaVio.DSS.Bootstrapper.HmWixBA.Pages
{
    using System.Windows;

    using NortaVio.DSS.Bootstrapper.Common.Pages;

    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    internal class HmFinishPage : FinishPage
    {
        protected override void Page_Loaded(object sender, RoutedEventArgs e)
        {
            base.Page_Loaded(sender, e);
            this.FinishTextTxtBlock.Text = this.FinishTextTxtBlock.Text.Replace("DSS", "Центр Мониторинга");
            this.ErrorMsgTxtBlock.Text = this.ErrorMsgTxtBlock.Text.Replace("DSS", "Центр Мониторинга");
        }
    }
}
