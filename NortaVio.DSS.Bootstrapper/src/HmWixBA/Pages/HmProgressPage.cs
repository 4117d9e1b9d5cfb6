/*
 * Chooses the page after the install run. An error leads to the finish page; success leads to the
 * upgrade-instance page, which runs the post-upgrade steps before finishing.
 */
namespace NortaVio.DSS.Bootstrapper.HmWixBA.Pages
{
    using System.Windows.Controls;

    using NortaVio.DSS.Bootstrapper.Common.Pages;

    internal class HmProgressPage : ProgresPage
    {
        protected override Page GetNextPage(bool errorOccured)
        {
            if (errorOccured)
            {
                return new HmFinishPage();
            }

            return new HmUpgradeInstancePage();
        }
    }
}
