/*
 * Main installer window for the HealthMonitor bundle. The constructor sets the product icon,
 * caption and title. SelectNextPage picks the first page from the action the prepare handler
 * detected: install opens the license page and upgrade opens HmUpgradePage. Every remove path ends
 * at the progress page. For removals started by a related bundle, the only differences are the log
 * line written and an early return. Any other action returns false without setting Content.
 */
namespace NortaVio.DSS.Bootstrapper.HmWixBA.Pages
{
    using NortaVio.DSS.Bootstrapper.Common;
    using NortaVio.DSS.Bootstrapper.HmWixBA.Pages;

    using NortaVio.DSS.Bootstrapper.HmWixBA.Properties;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    public class HmMainView : MainView
    {
        public HmMainView(HmWixBA ba)
            : base(ba)
        {
            this.ProductIconImage.Source = NativeGUIWin32.ToBitmapSource(Properties.Resources.multimeter_64);
            // The "\r\n" breaks split the caption over three lines.
            this.ProductCaptionTxtBox.Text = "КриптоПро\r\nЦентр\r\nМониторинга";
            this.Title = "КриптоПро Центр Мониторинга";
        }
        
        protected override bool SelectNextPage()
        {
            switch (this.PHandler.Action)
            {
                case Actions.INSTALL:
                    {
                        this.InstHandler.Bootstrapper.Engine.Log(
                            LogLevel.Standard,
                            "UI info: Main view select next page: LicensePage");
                        this.Content = new HmLicensePage();
                        break;
                    }

                case Actions.REMOVE:
                    {
                        // With no related bundle info, control goes straight to the general
                        // removal path below.
                        if (this.PHandler.LastFullBundleInfo != null)
                        {
                            // For Downgrade, MinorUpdate and MajorUpgrade, the method returns
                            // right after showing the progress page. Any other operation only logs
                            // a warning and falls through to the general path, which shows the
                            // same page.
                            switch (this.PHandler.LastFullBundleInfo.Operation)
                            {
                                case RelatedOperation.Downgrade:
                                case RelatedOperation.MinorUpdate:
                                case RelatedOperation.MajorUpgrade:
                                    {
                                        // в случае, когда мы деинсталируем текущую оснастку потому что был запущен вышестоящий
                                        // бандл, сразу запускаем прогресс-страницу удаления
                                        this.PHandler.Bootstrapper.Engine.Log(
                                            LogLevel.Standard,
                                            string.Format(
                                                "INIT: BA is called for uninstall from related bundle {0}. Related operation {1}",
                                                this.PHandler.LastFullBundleInfo.Version.ToString(),
                                                this.PHandler.LastFullBundleInfo.Operation));
                                        this.Content = new HmProgressPage();
                                        return true;
                                    }

                                default:
                                    this.PHandler.Bootstrapper.Engine.Log(
                                        LogLevel.Standard,
                                        string.Format(
                                            "WARNING: BA is called for uninstall from related bundle {0}. Unknown related operation {1}",
                                            this.PHandler.LastFullBundleInfo.Version.ToString(),
                                            this.PHandler.LastFullBundleInfo.Operation));
                                    break;
                            }
                        }
                        
                        this.InstHandler.Bootstrapper.Engine.Log(
                            LogLevel.Standard,
                            "UI info: Main view select next page: PrepareRemoveInstancePage");
                        // Plain removals also go straight to the progress page; no confirmation
                        // page is shown first.
                        this.Content = new HmProgressPage();
                        break;
                    }

                case Actions.UPGRADE:
                    {
                        this.InstHandler.Bootstrapper.Engine.Log(
                            LogLevel.Standard,
                            "UI info: Main view select next page: UpgradePage");

                        this.Content = new HmUpgradePage();
                        break;
                    }

                default:
                    {
                        // Logs the unhandled action and leaves the current Content in place.
                        this.InstHandler.Bootstrapper.Engine.Log(
                            LogLevel.Standard,
                            string.Format("UI info: Main view select next page default case: {0}", this.PHandler.Action));
                        return false;
                    }
            }

            // True tells the caller that Content was replaced with a new page.
            return true;
        }
    }
}
