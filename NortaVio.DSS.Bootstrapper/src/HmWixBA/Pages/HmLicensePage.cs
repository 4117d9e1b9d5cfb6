/*
 * Shared license page whose only change is that the next page is the HealthMonitor
 * install-location page.
 */
namespace NortaVio.DSS.Bootstrapper.HmWixBA.Pages
{
    using System.Windows.Controls;

    using NortaVio.DSS.Bootstrapper.Common.Pages;

    internal class HmLicensePage : LicensePage
    {
        protected override Page GetNextPage()
        {
            return new HmInstallLocationPage();
        }
    }
}
