/*
 * Chooses the result text of the finish page from two values on the hosting MainView's
 * InstHandler. The bootstrapper action picks a group of texts, and the installation state picks
 * failed, cancelled or succeeded within that group. After the switch, a Failed state also shows
 * InstHandler.Message in the error block. The close button closes the MainView, which runs its
 * closing handler.
 */
using System.Windows;
using System.Windows.Controls;
using NortaVio.DSS.Bootstrapper.Common.Pages;
using NortaVio.DSS.Bootstrapper.Common.Properties;

namespace NortaVio.DSS.Bootstrapper.Common.Pages
{
    /// <summary>
    /// Code-behind для завершающей страницы, показывающей результат работы установщика.
    /// </summary>
    public partial class FinishPage : Page
    {
        public FinishPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closing goes through MainView.OnWindowClose, so depending on the state the user may
        /// still be asked to confirm.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as MainView).Close();
        }

        protected virtual void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Like the other pages, this one must be the direct Content of a MainView, or
            // parentView is null.
            MainView parentView = this.Parent as MainView;

            switch (parentView.InstHandler.BootstrapperAction)
            {
                // UPGRADE uses the Modify texts, while CHANGE further down uses the Upgrade texts.
                case Actions.UPGRADE:
                    switch (parentView.InstHandler.State)
                    {
                        case InstallHandler.InstallationState.Failed:
                            FinishTextTxtBlock.Text = Bootstrapper.Common.Properties.Resources.ModifyFailedText;
                            break;

                        case InstallHandler.InstallationState.UserCancel:
                            FinishTextTxtBlock.Text = Bootstrapper.Common.Properties.Resources.ModifyCancelledText;
                            break;

                        default:
                            FinishTextTxtBlock.Text = Bootstrapper.Common.Properties.Resources.ModifySucceededText;
                            break;
                    }
                    break;

                case Actions.INSTALL:

                    // There is no default case here or under APPLY, so a successful install leaves
                    // FinishTextTxtBlock with the text it already had.
                    switch (parentView.InstHandler.State)
                    {
                        case InstallHandler.InstallationState.Failed:
                            FinishTextTxtBlock.Text = Bootstrapper.Common.Properties.Resources.InstallFailedText;
                            break;

                        case InstallHandler.InstallationState.UserCancel:
                            FinishTextTxtBlock.Text = Bootstrapper.Common.Properties.Resources.InstallCancelledText;
                            break;
                    }

                    break;

                case Actions.UNINSTALL:

                    switch (parentView.InstHandler.State)
                    {
                        case InstallHandler.InstallationState.Failed:
                            FinishTextTxtBlock.Text = Bootstrapper.Common.Properties.Resources.UninstallFailedText;
                            break;

                        case InstallHandler.InstallationState.UserCancel:
                            FinishTextTxtBlock.Text = Bootstrapper.Common.Properties.Resources.UninstallCancelledText;
                            break;

                        default:
                            // A completed uninstall whose custom actions reported false still
                            // counts as done, and the error block says that removing component
                            // instances had errors. A null result is treated as full success.
                            if (parentView.InstHandler.customActionsResult.HasValue 
                                && parentView.InstHandler.customActionsResult.Value == false)
                            {
                                FinishTextTxtBlock.Text = "Удаление КриптоПро DSS выполнено.";
                                ErrorMsgTxtBlock.Visibility = System.Windows.Visibility.Visible;
                                ErrorMsgTxtBlock.Text = "Были ошибки во время удаления экземпляров компонент.";
                            }
                            else
                            {
                                FinishTextTxtBlock.Text = Bootstrapper.Common.Properties.Resources.UninstallSucceededText;
                            }
                            break;
                    }

                    break;

                case Actions.CHANGE:

                    switch (parentView.InstHandler.State)
                    {
                        case InstallHandler.InstallationState.Failed:
                            FinishTextTxtBlock.Text = Bootstrapper.Common.Properties.Resources.UpgradeFailedText;
                            break;

                        case InstallHandler.InstallationState.UserCancel:
                            FinishTextTxtBlock.Text = Bootstrapper.Common.Properties.Resources.UpgradeCancelledText;
                            break;

                        default:
                            // Same partial-success rule as for uninstall, using the update
                            // wording.
                            if (parentView.InstHandler.customActionsResult.HasValue
                                && parentView.InstHandler.customActionsResult.Value == false)
                            {
                                FinishTextTxtBlock.Text = "Обновление КриптоПро DSS выполнено.";
                                ErrorMsgTxtBlock.Visibility = System.Windows.Visibility.Visible;
                                ErrorMsgTxtBlock.Text = "Были ошибки во время обновления экземпляров компонент.";
                            }
                            else
                            {
                                FinishTextTxtBlock.Text = Bootstrapper.Common.Properties.Resources.UpgradeSucceededText;
                            }
                            break;
                    }

                    break;

                // APPLY reuses the install failed and cancelled texts.
                case Actions.APPLY:
                    switch (parentView.InstHandler.State)
                    {
                        case InstallHandler.InstallationState.Failed:
                            FinishTextTxtBlock.Text = Bootstrapper.Common.Properties.Resources.InstallFailedText;
                            break;

                        case InstallHandler.InstallationState.UserCancel:
                            FinishTextTxtBlock.Text = Bootstrapper.Common.Properties.Resources.InstallCancelledText;
                            break;
                    }

                    break;
            }

            // Runs after the switch for every action, so a Failed state always shows the stored
            // message, such as the text MainView sets when the user is not an administrator. For
            // an action the switch does not match, this is the only change to the page.
            if (parentView.InstHandler.State == InstallHandler.InstallationState.Failed)
            {
                ErrorMsgTxtBlock.Visibility = System.Windows.Visibility.Visible;
                ErrorMsgTxtBlock.Text = parentView.InstHandler.Message;
            }
        }
    }
}
