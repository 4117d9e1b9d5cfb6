/*
 * Confirmation page for install and modify. It lists the HealthMonitor component with its planned
 * action and routes the Continue and Back buttons by the bootstrapper action. SetInfoOnModify
 * decides whether anything would change and records that in isModifyEnabled and uninstallList. It
 * also passes the existing install location to the engine as INSTALLLOCATION. ContinueButton_Click
 * later reads isModifyEnabled to either start the progress page or close the window.
 */
namespace NortaVio.DSS.Bootstrapper.HmWixBA.Pages
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    using NortaVio.DSS.Bootstrapper.Common;
    using NortaVio.DSS.Bootstrapper.Common.Pages;
    using NortaVio.DSS.Bootstrapper.HmWixBA.Constants;
    using NortaVio.DSS.Bootstrapper.HmWixBA.Handlers;
    using NortaVio.DSS.Bootstrapper.HmWixBA.Properties;

    internal class HmConfirmPage : ConfirmPageBase
    {
        /// <summary>
        /// Components whose modify action is UNINSTALL. Only SetInfoOnModify fills it, and
        /// IsUninstallRequired reads it.
        /// </summary>
        private List<Components> uninstallList = new List<Components>();

        protected override void ContinueButton_Click(object sender, RoutedEventArgs e)
        {
            // Actions other than INSTALL and MODIFY match no case, so Continue does nothing for
            // them.
            switch (((MainView)this.Parent).InstHandler.BootstrapperAction)
            {
                case Actions.INSTALL:
                {
                    ((MainView)this.Parent).Content = new HmProgressPage();
                    break;
                }

                case Actions.MODIFY:
                {
                    // False when the computed action is DONOTMODIFY, meaning nothing would change,
                    // so Continue just closes the main view.
                    if (isModifyEnabled)
                    {
                        ((MainView)this.Parent).Content = new HmProgressPage();   
                    }
                    else
                    {
                        ((MainView)this.Parent).Close();
                    }

                    break;
                }
            }
        }

        protected override void BackButton_Click(object sender, RoutedEventArgs e)
        {
            var action = ((MainView)this.Parent).InstHandler.BootstrapperAction;
            // Back works only during install, where it returns to the location page. For any other
            // action the click is ignored.
            if (action == Actions.INSTALL)
            {
                ((MainView)this.Parent).Content = new HmInstallLocationPage();
            }
        }

        protected override void SetInfoOnInstall()
        {
            var components = ((HmPrepareHandler)((MainView)this.Parent).PHandler).InstallerComponents;

            // On install, a component gets a row only if InstallerComponents has its flag. With
            // the HealthMonitor flag unset, no row is added before SetParameters runs.
            if (components
                    .HasFlag(Components.HealthMonitor))
            {
                AddPackageInfoRow(Components.HealthMonitor, ComponentModifyAction.INSTALL);
            }

            SetParameters();
        }

        protected override void SetInfoOnModify()
        {
            // Reset first, so Continue cannot start a modify unless the checks below find a
            // change.
            isModifyEnabled = false;

            var installerComponents =
                ((HmPrepareHandler)((MainView)this.Parent).PHandler).InstallerComponents;
            var installedComponents =
                ((HmPrepareHandler)((MainView)this.Parent).PHandler).InstalledPackages;

            // Compares whether HealthMonitor is installed now with whether the installer requests
            // it. GetActionNameOnModify turns that pair into one ComponentModifyAction.
            var healthMonitorAction = this.GetActionNameOnModify(
                installedComponents.HasFlag(Components.HealthMonitor),
                installerComponents.HasFlag(Components.HealthMonitor));
            this.AddPackageInfoRow(Components.HealthMonitor, healthMonitorAction);
            if (healthMonitorAction == ComponentModifyAction.UNINSTALL)
            {
                uninstallList.Add(Components.HealthMonitor);
            }

            if (healthMonitorAction != ComponentModifyAction.DONOTMODIFY)
            {
                isModifyEnabled = true;
            }

            string initialPath = ((MainView)this.Parent).PHandler.GetInstallLocation();
            // Without a location, both navigation buttons are disabled, so the user can only
            // dismiss the window. Otherwise the path is handed to the engine under
            // INSTALLLOCATION.
            if (string.IsNullOrEmpty(initialPath))
            {
                MessageBox.Show(
                    Bootstrapper.Common.Properties.Resources.ERRMSG_GET_INSTALLDIR_FAIL,
                    "Установщик",
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);
                this.ContinueButton.IsEnabled = false;
                this.BackButton.IsEnabled = false;
            }
            else
            {
                ((MainView)this.Parent).PHandler.Bootstrapper.Engine.StringVariables["INSTALLLOCATION"] = initialPath;
            }

            SetParameters();
        }

        protected override bool IsUninstallRequired()
        {
            // Depends only on uninstallList. It returns true while the list is empty and false
            // once SetInfoOnModify has recorded HealthMonitor for uninstall.
            return uninstallList.Count == 0;
        }

        private void AddPackageInfoRow(Components component, ComponentModifyAction action)
        {
            // Both labels come from dictionary lookups, so the action and the component must each
            // have an entry in actionNameDict and PackageFlagToNameDictionary.
            this.componentActionCollection.Add(
                new ComponentInfo
                    {
                        ActionName = this.actionNameDict[action],
                        ComponentName = ComponentsInfoHelper.PackageFlagToNameDictionary[component]
                    });
        }
    }
}
