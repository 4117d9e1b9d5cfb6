/*
 * Hosts the installer pages in one window and checks administrator rights before any page is
 * chosen. On activation it checks group membership and elevation, and shows a
 * restart-as-administrator button when the process is not elevated. Otherwise it starts a timer
 * that asks the overridable SelectNextPage to choose the first page. The PrepareHandler and
 * InstallHandler taken from the WixBA reach every page through PHandler and InstHandler. On close,
 * InstHandler.State decides whether the user is asked to confirm, which is why the restart handler
 * sets State to Failed before it closes the window.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using NortaVio.DSS.Bootstrapper.Common.Pages;
using NortaVio.DSS.Common.Security;
using NortaVio.DSS.Bootstrapper.Common.Properties;

namespace NortaVio.DSS.Bootstrapper.Common
{
    /// <summary>
    /// Исходный код вью с описанием поведения всех страниц установщика
    /// </summary>
    public partial class MainView : Window
    {
        /// <summary>
        /// Does not call InitializeComponent, so this instance gets no XAML content, no shield
        /// icon, no handlers and no Closing subscription.
        /// </summary>
        internal MainView()
        {
        }

        public MainView(WixBA ba)
        {
            InitializeComponent();

            // The shield bitmap is built once here and reused by Window_Activated whenever the
            // restart button is shown.
            GetShieldIcon();
            this.PHandler = ba.PHandler;
            this.InstHandler = ba.IHandler;

            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            // Closing is wired in code, so every Close call, including those from the restart
            // handler and the finish page, passes through OnWindowClose.
            this.Closing += new System.ComponentModel.CancelEventHandler(OnWindowClose);
        }

        public PrepareHandler PHandler { get; private set; }
        public InstallHandler InstHandler { get; private set; }

        #region параметры 

        /// <summary>
        /// Признак, что используется удаленный SQL-сервер 
        /// </summary>
        public bool UseRemoteSQL
        {
            get { return useRemoteSql; }
            set { useRemoteSql = value; }
        }

        /// <summary>
        /// Признак, что необходимо сделать backup базы NortaVioDSSArchive
        /// </summary>
        public bool CreateSQLBackUp
        {
            get { return createSQLBackUp; }
            set { createSQLBackUp = value; }
        }

        /// <summary>
        /// Логин системного аккаунта для установки\удаления компонентов/сброса пароля GATEWAY_USER
        /// </summary>
        public string SQLLogin
        {
            get { return sqlLoginName; }
            set { sqlLoginName = value; }
        }
        /// <summary>
        /// Пароль системного аккаунта для установки\удаления компонентов/сброса пароля GATEWAY_USER
        /// </summary>
        public string SQLPassword
        {
            get { return sqlPassword; }
            set { sqlPassword = value; }
        }
        #endregion

        #region event handlers

        /// <summary>
        /// Event on window activation
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            // Activated fires each time the window gains focus, so these checks run again on every
            // activation; the timer further down is guarded so that it is created only once.
            bool isRunAsAdmin = false;

            try
            {
                isRunAsAdmin = AdminPermissionsHelper.IsUACEnabled();
            }
            catch (Exception ex)
            {
                // If IsUACEnabled throws, the error is logged and stored in InstHandler with State
                // set to Failed, so FinishPage shows it as a failed run.
                InstHandler.Bootstrapper.Engine.Log(LogLevel.Standard, ex.Message);

                InstHandler.State = InstallHandler.InstallationState.Failed;
                InstHandler.Message = ex.Message;

                this.Content = new FinishPage();
                return;
            }

            // Stops only when both tests fail: the user is not in the Administrators group and
            // IsUACEnabled returned false.
            if (!AdminPermissionsHelper.IsUserInAdminGroup() && !isRunAsAdmin)
            {
                InstHandler.State = InstallHandler.InstallationState.Failed;
                InstHandler.Message =
                    "Установка КриптоПро DSS возможно только пользователем из группы Администраторов.";

                this.Content = new FinishPage();
                return;
            }

            // Если процесс запущен без прав администратора - нужно предложить перезапуск.
            if (!AdminPermissionsHelper.IsRunAsAdmin())
            {
                // The process is not elevated: the waiting indicator is hidden and the restart
                // button is shown with the shield icon. The timer is skipped, so no page is chosen
                // until the user restarts.
                this.WaitStackPanel.Visibility = System.Windows.Visibility.Collapsed;
                this.RunAsAdminBtn.Visibility = System.Windows.Visibility.Visible;
                this.RunAsAdminBtn.Image = shieldSource;
                return;
            }

            // The null check keeps a later activation from creating a second timer; the first tick
            // comes about three seconds after the first elevated activation.
            if (dispatcherTimer == null)
            {
                this.dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
                selectNextPageEvent = new EventHandler(this.SelectNextPage_Tick);
                this.dispatcherTimer.Tick += selectNextPageEvent;
                this.dispatcherTimer.Interval = new TimeSpan(0, 0, 3);
                this.dispatcherTimer.Start();
            }
        }

        private void SelectNextPage_Tick(object sender, EventArgs e)
        {
            // Detaching and stopping first keeps the timer from ticking again while SelectNextPage
            // runs; the retry branch reattaches the same delegate.
            dispatcherTimer.Tick -= selectNextPageEvent;
            dispatcherTimer.Stop();
            // Copies the action found by PHandler into InstHandler, which the pages read to pick
            // their captions and buttons.
            InstHandler.BootstrapperAction = PHandler.Action; //чтобы отобразить страницу и выбрать кнопки

            if (SelectNextPage())
            {
                return;
            }
            // The counter starts at 1 and grows after each failed try, so tries 1 to 5 are logged
            // and rescheduled. On the sixth failed tick the count is 6, so the message box appears
            // and the engine quits with code 50. That gives six calls to SelectNextPage over about
            // eighteen seconds.
            if (initializationAttempCount <= 5)
            {
                PHandler.Bootstrapper.Engine.Log(LogLevel.Standard, string.Format("INIT: BA initialization attempt {0}", initializationAttempCount));
                initializationAttempCount++;

                this.dispatcherTimer.Tick += selectNextPageEvent;
                this.dispatcherTimer.Interval = new TimeSpan(0, 0, 3);
                this.dispatcherTimer.Start();

                return;
            }

            MessageBox.Show(
            string.Format(Bootstrapper.Common.Properties.Resources.MSGBX_BA_ACTION_NOT_SUPPORTED, this.PHandler.Action),
            "Ошибка установки",
            System.Windows.MessageBoxButton.OK,
            System.Windows.MessageBoxImage.Hand);

            PHandler.Bootstrapper.Engine.Quit(50);
        }

        private void OnWindowClose(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // While applying or after a failure, the user is asked only when custom actions have
            // reported unfinished. Because && short-circuits, no message box appears when that
            // flag is null or true. The method returns either way, skipping the quiet check and
            // the state change below.
            if (InstHandler.State == InstallHandler.InstallationState.Applying ||
                InstHandler.State == InstallHandler.InstallationState.Failed)
            {
                if (InstHandler.сustomActionsFinished.HasValue
                    && InstHandler.сustomActionsFinished.Value == false
                    && MessageBox.Show(
                    Bootstrapper.Common.Properties.Resources.MSGBX_CANCEL_SETUP,
                    "Отмена установки",
                    System.Windows.MessageBoxButton.OKCancel,
                    System.Windows.MessageBoxImage.Exclamation) == System.Windows.MessageBoxResult.Cancel)
                {
                    e.Cancel = true;
                }

                return;
            }

            // In quiet mode no dialog is shown and closing always proceeds.
            if (!PHandler.Quiet)
            {
                string message = string.Empty;
                MessageBoxImage msgIcon = MessageBoxImage.Question;

                // After ApplyComplete a different warning with an exclamation icon is used; every
                // other state gets the setup-cancel text with a question icon.
                if (InstHandler.State == InstallHandler.InstallationState.ApplyComplete)
                {
                    message = Bootstrapper.Common.Properties.Resources.MSGBX_CANCEL_INSTALLATION;
                    msgIcon = MessageBoxImage.Exclamation;
                }
                else
                {
                    message = Bootstrapper.Common.Properties.Resources.MSGBX_CANCEL_SETUP;
                }

                if (MessageBox.Show(
                     message,
                    "Отмена установки",
                    MessageBoxButton.OKCancel,
                    msgIcon) == MessageBoxResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // Closing after ApplyComplete is recorded as a user cancel; other states are left
            // unchanged.
            if (InstHandler.State == InstallHandler.InstallationState.ApplyComplete)
            {
                InstHandler.State = InstallHandler.InstallationState.UserCancel;
            }
        }

        #region private methods

        /// <summary>
        /// Create ShieldIcon for Run as administrator button
        /// </summary>
        private void GetShieldIcon()
        {
            // Converts the system shield icon handle into a WPF BitmapSource; Int32Rect.Empty
            // takes the whole icon.
            shieldSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
                System.Drawing.SystemIcons.Shield.Handle,
                System.Windows.Int32Rect.Empty,
                System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        #endregion

        /// <summary>
        /// Event for try elevation privelegies
        /// </summary>
        private void RunAsAdminBtn_Click(object sender, RoutedEventArgs e)
        {
            InstHandler.Bootstrapper.Engine.Log(LogLevel.Standard, "INFO: Restart as administator button clecked");

            // получаем список параметров запуска и установщика
            System.Environment.GetCommandLineArgs();

            // вытаскиваем из переменных движка путь к установщику
            var setupPath = InstHandler.Bootstrapper.Engine.StringVariables["WixBundleOriginalSource"];

            // Without the bundle's original source path there is nothing to relaunch, so the
            // engine is told to quit and the window closes.
            if (string.IsNullOrEmpty(setupPath))
            {
                InstHandler.Bootstrapper.Engine.Log(LogLevel.Standard, "ERROR: Failed to restart as administator. WixBundleOriginalSource is empty");
                InstHandler.Bootstrapper.Engine.Quit(0);

                this.Close();
                return;
            }

            // формируем файл запуска
            System.Diagnostics.ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo(setupPath);
            // The runas verb makes the shell ask for elevation through UAC for the new process.
            processStartInfo.Verb = "runas";

            try
            {
                // The button is disabled while the launch is pending, so a second click cannot
                // start another copy.
                this.RunAsAdminBtn.IsEnabled = false;

                // Setting Failed before Close makes OnWindowClose take its first branch and
                // return, so the exiting process does not ask the user to confirm a cancel.
                InstHandler.State = InstallHandler.InstallationState.Failed;
                System.Diagnostics.Process.Start(processStartInfo);

                InstHandler.Bootstrapper.Engine.Log(LogLevel.Standard, "INFO: Restart as administator");
                InstHandler.Bootstrapper.Engine.Quit(0);

                this.Close();
            }
            catch 
            {
                // Process.Start throws when the elevation prompt is declined or the launch fails.
                // The button is enabled again so the user can retry, and the window stays open.
                this.RunAsAdminBtn.IsEnabled = true;
                InstHandler.Bootstrapper.Engine.Log(LogLevel.Standard, "INFO: Restart as administator. User canceled restart");

                return;
            }
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Changes to the next page automatically 
        /// </summary>
        protected virtual bool SelectNextPage()
        {
            // The base version throws. The timer handler expects an override to return true once
            // it has set a page, or false to have the check retried three seconds later.
            throw new NotImplementedException("MainView::SelectNextPage not implemented");
        }

        #endregion

        /// <summary>
        /// The timer and its handler are kept in fields so SelectNextPage_Tick can detach and
        /// reattach the same delegate.
        /// </summary>
        System.Windows.Threading.DispatcherTimer dispatcherTimer;
        EventHandler selectNextPageEvent;
        int initializationAttempCount = 1;
        /// <summary>
        /// Both credentials start as empty strings rather than null.
        /// </summary>
        string sqlLoginName = string.Empty, sqlPassword = string.Empty;
        System.Windows.Media.Imaging.BitmapSource shieldSource;
        bool useRemoteSql, createSQLBackUp;
    }
}
