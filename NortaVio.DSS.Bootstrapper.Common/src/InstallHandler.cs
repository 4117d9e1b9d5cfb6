/*
 * Turns the installer action chosen by the pages into a Burn launch action, plans it and, once
 * planning succeeds, applies it. BeginInstall calls Engine.Plan, the engine raises PlanComplete,
 * whose handler starts Engine.Apply, and ApplyComplete sets the final State. Pages follow State
 * and Message through PropertyChanged. State must already be Cancelled when apply finishes for a
 * cancel to be reported as UserCancel.
 */
using System.ComponentModel;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace NortaVio.DSS.Bootstrapper.Common
{
    /// <summary>
    /// Планирует и применяет выбранное действие и хранит состояние установки для страниц.
    /// </summary>
    public class InstallHandler : INotifyPropertyChanged
    {
        /// <summary>
        /// Canceled is the same value as Cancelled, so both spellings compare equal.
        /// </summary>
        public enum InstallationState
        {
            Applying,
            ApplyComplete,
            Failed,
            UserCancel,
            UpgradeSucceeded,
            Cancelled,
            Canceled = Cancelled
        }

        /// <summary>
        /// Итог дополнительных действий (страницы обработки экземпляров); null - не выполнялись.
        /// </summary>
        public bool? customActionsResult;

        /// <summary>
        /// false, пока дополнительные действия выполняются.
        /// </summary>
        public bool? сustomActionsFinished;

        private InstallationState state;
        private string message;

        /// <summary>
        /// The plan and apply handlers are subscribed here, so the instance must exist before
        /// BeginInstall or the plan result is never acted on.
        /// </summary>
        public InstallHandler(BootstrapperApplication ba, PrepareHandler pHandler)
        {
            Bootstrapper = ba;
            ProgressModel = new ProgressViewModel(this, pHandler);
            ba.PlanComplete += OnPlanComplete;
            ba.ApplyComplete += OnApplyComplete;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public BootstrapperApplication Bootstrapper { get; private set; }
        public ProgressViewModel ProgressModel { get; private set; }
        public Actions BootstrapperAction { get; set; }
        public bool IsRebootRequired { get; set; }

        public InstallationState State
        {
            get { return state; }
            set { state = value; OnPropertyChanged("State"); }
        }

        public string Message
        {
            get { return message; }
            set { message = value; OnPropertyChanged("Message"); }
        }

        /// <summary>
        /// Планирует действие; применение начинается по окончании планирования.
        /// </summary>
        public void BeginInstall()
        {
            LaunchAction action;
            // Only Uninstall (same value as REMOVE and UNINSTALL) and Modify (MODIFY) get their
            // own launch action; every other value, including Upgrade and UPGRADE, is planned as
            // Install.
            switch (BootstrapperAction)
            {
                case Actions.Uninstall:
                    action = LaunchAction.Uninstall;
                    break;
                case Actions.Modify:
                    action = LaunchAction.Modify;
                    break;
                default:
                    action = LaunchAction.Install;
                    break;
            }

            Bootstrapper.Engine.Log(LogLevel.Standard, string.Format("UI INFO: Plan {0} for {1}", action, BootstrapperAction));
            Bootstrapper.Engine.Plan(action);
        }

        private void OnPlanComplete(object sender, PlanCompleteEventArgs e)
        {
            // A non-zero status is a Win32 error code: its system text is appended to Message and
            // Apply is never started.
            if (e.Status != 0)
            {
                Message += new Win32Exception(e.Status).Message;
                State = InstallationState.Failed;
                return;
            }

            Bootstrapper.Engine.Apply(ProgressModel.pHWnd);
        }

        private void OnApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            if (e.Status != 0)
            {
                // A non-zero status after State was set to Cancelled is reported as UserCancel
                // rather than Failed.
                if (State == InstallationState.Cancelled)
                {
                    State = InstallationState.UserCancel;
                }
                else
                {
                    Message += new Win32Exception(e.Status).Message;
                    State = InstallationState.Failed;
                }
            }
            else if (State != InstallationState.Cancelled)
            {
                // On success a cancel keeps Cancelled; otherwise Upgrade (equal to CHANGE and
                // InstallUpdate) gives UpgradeSucceeded and any other action gives ApplyComplete.
                State = BootstrapperAction == Actions.Upgrade ? InstallationState.UpgradeSucceeded : InstallationState.ApplyComplete;
            }
        }

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
