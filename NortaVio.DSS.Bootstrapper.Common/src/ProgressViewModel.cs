/*
 * Turns WiX Burn engine events into Title, Message and Progress values for a bound progress view,
 * and passes the user's cancellation back to the engine. The constructor subscribes to the engine
 * events through the PrepareHandler's Bootstrapper and to the InstallHandler's PropertyChanged.
 * The handlers read iHandler.State and answer Cancel once it is Cancelled. Progress is the integer
 * average of a cache percentage and an execute percentage. Most handlers run under lock(this),
 * which serializes their updates to the counters, the package index and the properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using NortaVio.DSS.Bootstrapper.Common.Properties;

namespace NortaVio.DSS.Bootstrapper.Common
{
    public class ProgressViewModel : INotifyPropertyChanged
    {

        /// <summary>
        /// Adapts a raw window handle to IWin32Window so that MessageBox.Show can use it as the
        /// owner window.
        /// </summary>
        class WindowWrapper : System.Windows.Forms.IWin32Window
        {
            public WindowWrapper(IntPtr handle)
            {
                _hwnd = handle;
            }

            public IntPtr Handle
            {
                get { return _hwnd; }
            }

            private IntPtr _hwnd;
        }

        /// <summary>
        /// Owner window for the files-in-use dialog. While it is Zero, the dialog is shown without
        /// an owner.
        /// </summary>
        public IntPtr pHWnd = IntPtr.Zero;

        #region Private Members

        private InstallHandler iHandler;
        private PrepareHandler pHandler;

        /// <summary>
        /// Maps a package id to its zero-based position among the packages planned to execute. It
        /// is rebuilt on every PlanBegin.
        /// </summary>
        private Dictionary<string, int> executingPackageOrderIndex;

        /// <summary>
        /// Divisor for the progress average used by the cache handlers. It is 2 once PlanBegin has
        /// run.
        /// </summary>
        private int progressPhases;
        private int progress;
        /// <summary>
        /// Last reported percentages (0 to 100) for the cache and execute phases. They are combined
        /// into Progress.
        /// </summary>
        private int cacheProgress;
        private int executeProgress;
        private string message;

        #endregion

        #region Public Properties

        private string title = string.Empty;

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged. Progress and
        /// Message raise only when their value changes.
        /// </summary>
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        public int Progress
        {
            get { return progress; }
            set
            {
                if (progress != value)
                {
                    progress = value;
                    RaisePropertyChanged("Progress");
                }
            }
        }

        public string Message
        {
            get { return message; }
            set
            {
                if (message != value)
                {
                    message = value;
                    RaisePropertyChanged("Message");
                }
            }
        }

        #endregion

        public ProgressViewModel(InstallHandler iHandler, PrepareHandler pHandler)
        {
            this.iHandler = iHandler;
            this.pHandler = pHandler;

            executingPackageOrderIndex = new Dictionary<string, int>();

            // The install handler's State changes are relayed so that Title and Message bindings
            // refresh.
            this.iHandler.PropertyChanged += new PropertyChangedEventHandler(RootPropertyChanged);

            this.pHandler.Bootstrapper.ExecuteMsiMessage += ExecuteMsiMessage;
            this.pHandler.Bootstrapper.ExecuteProgress += ApplyExecuteProgress;

            this.pHandler.Bootstrapper.PlanBegin += PlanBegin;
            this.pHandler.Bootstrapper.PlanPackageComplete += PlanPackageComplete;
            this.pHandler.Bootstrapper.Progress += ApplyProgress;

            this.pHandler.Bootstrapper.CacheAcquireProgress += CacheAcquireProgress;
            this.pHandler.Bootstrapper.CacheComplete += CacheComplete;
            this.pHandler.Bootstrapper.CachePackageComplete += CachePackageComplete;
            this.pHandler.Bootstrapper.CacheVerifyComplete += CacheVerifyComplete;

            this.pHandler.Bootstrapper.ApplyBegin += ApplyBegin;
            this.pHandler.Bootstrapper.ExecutePackageBegin += ExecutePackageBegin;
            this.pHandler.Bootstrapper.ExecutePackageComplete += ExecutePackageComplete;
            this.pHandler.Bootstrapper.ExecuteFilesInUse += ExecuteFilesInUse;
        }

        /// <summary>
        /// When State changes, Title and Message are re-raised so bound views read them again, even
        /// though their values did not change here.
        /// </summary>
        private void RootPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ("State" == e.PropertyName)
            {
                RaisePropertyChanged("Title");
                RaisePropertyChanged("Message");
            }
        }

        #region WixBA Event Handlers

        /// <summary>
        /// When ShouldExecute is false the package is being rolled back: the title reads "Rollback
        /// of package X" and e.Result is left untouched. Otherwise a Cancelled state answers
        /// Cancel. Any other state sets a title based on BootstrapperAction (install, modify,
        /// uninstall, upgrade, or a generic text naming the action) and answers Ok.
        /// </summary>
        protected void ExecutePackageBegin(object sender, ExecutePackageBeginEventArgs e)
        {
            if (!e.ShouldExecute)
            {
                Title = string.Format("Откат пакета {0}", GetPackageDescription(e.PackageId));
                return;
            }
            else
            {
                
                if (iHandler.State == InstallHandler.InstallationState.Cancelled)
                {
                    e.Result = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Cancel;
                    return;
                }
                switch (iHandler.BootstrapperAction)
                {
                    case Actions.Modify:
                        Title = string.Format("Изменение пакета {0}...", GetPackageDescription(e.PackageId));
                        break;
                    case Actions.Install:
                        Title = string.Format("Установка пакета {0}...", GetPackageDescription(e.PackageId));
                        break;
                    case Actions.Uninstall:
                        Title = string.Format("Удаление пакета {0}...", GetPackageDescription(e.PackageId));
                        break;
                    case Actions.Upgrade:
                        Title = string.Format("Обновление пакета {0}...", GetPackageDescription(e.PackageId));
                        break;
                    default:
                        Title = string.Format("Действие {0}. Пакет {1}...", iHandler.BootstrapperAction, GetPackageDescription(e.PackageId));
                        break;
                }
            }

            e.Result = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Ok;
        }

        /// <summary>
        /// In a Cancelled state this answers Cancel and leaves the title alone. Otherwise it sets a
        /// completion title and does not set e.Result.
        /// </summary>
        protected void ExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs e)
        {
            if (iHandler.State == InstallHandler.InstallationState.Cancelled)
            {
                e.Result = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Cancel;
                return;
            }

            Title = string.Format("Установка пакета {0} завершена.", GetPackageDescription(e.PackageId));
        }

        /// <summary>
        /// Switches the install handler to Applying before choosing the title. An unknown action is
        /// shown by its name.
        /// </summary>
        protected void ApplyBegin(object sender, ApplyBeginEventArgs e)
        {
            iHandler.State = InstallHandler.InstallationState.Applying;
            switch (iHandler.BootstrapperAction)
            {
                case Actions.Install:
                    Title = "Начало установки...";
                    break;
                case Actions.Modify:
                    Title = "Изменение пакетов...";
                    break;
                case Actions.Uninstall:
                    Title = "Начало удаления...";
                    break;
                case Actions.Upgrade:
                    Title = "Начало обновления...";
                    break;
                default:
                    Title = string.Format("Начало {0}", iHandler.BootstrapperAction);
                    break;
            }

            e.Result = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Ok;
        }

        /// <summary>
        /// Resets the divisor and the package index at the start of each plan, so a repeated plan
        /// numbers its packages from zero again.
        /// </summary>
        private void PlanBegin(object sender, PlanBeginEventArgs e)
        {
            lock (this)
            {
                progressPhases = 2;
                executingPackageOrderIndex.Clear();
                Title = "Подготовка...";
                e.Result = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Ok;
            }
        }

        /// <summary>
        /// Only packages with an execute action other than None get an index, and each takes the
        /// current count, so three such packages get 0, 1 and 2. The same id appearing twice in one
        /// plan makes Dictionary.Add throw.
        /// </summary>
        private void PlanPackageComplete(object sender, PlanPackageCompleteEventArgs e)
        {
            if (e.Execute != ActionState.None)
            {
                lock (this)
                {
                    executingPackageOrderIndex.Add(e.PackageId, executingPackageOrderIndex.Count);
                    Title = string.Format("Подготовка пакета {0} завершена.", GetPackageDescription(e.PackageId));
                }
            }
        }

        #endregion

        #region WindowsInstaller Event Handlers

        /// <summary>
        /// Lists at most ten non-empty entries, asks the user through an Abort/Retry/Ignore box,
        /// and maps the answer onto the engine result. With no entries, it only logs a warning and
        /// leaves e.Result unchanged.
        /// </summary>
        private void ExecuteFilesInUse(object sender, ExecuteFilesInUseEventArgs e)
        {
            lock (this)
            {
                if ((e.Files == null) || e.Files.Count == 0)
                {
                    this.pHandler.Bootstrapper.Engine.Log(LogLevel.Standard, string.Format("WARNING: ExecuteFilesInUse: No files passed; Package: {0}", e.PackageId));
                    return;
                }

                string currListStr = string.Empty;
                int currIdx = 0;

                foreach (string file in e.Files)
                {
                    if (!string.IsNullOrEmpty(file))
                    {
                        long pid = 0;
                        // Entries that parse as integers are shown as process IDs, and all others
                        // as process names.
                        if (long.TryParse(file, out pid))
                        {
                            currListStr += string.Format("Process ID: {0}\r\n", file);
                        }
                        else
                        {
                            currListStr += string.Format("Process Name: {0}\r\n", file);
                        }
                        ++currIdx;

                        // Empty entries are skipped and not counted, but the remainder is taken
                        // from the full list size. Thirteen non-empty entries give ten lines plus
                        // "Other processes count: [3]", and exactly ten give "[0]".
                        if (currIdx >= 10)
                        {
                            currListStr += string.Format("Other processes count: [{0}]\r\n", e.Files.Count - currIdx);
                            break;
                        }
                    }
                }

                this.pHandler.Bootstrapper.Engine.Log(LogLevel.Standard, string.Format("INFO: ExecuteFilesInUse: File: {0}; Package: {1}", currListStr, e.PackageId));

                System.Windows.Forms.DialogResult dr = System.Windows.Forms.DialogResult.Cancel;
                string message = string.Format(Properties.Resources.WarningMsgFileInUse, currListStr);

                // The dialog is modal and is shown while the lock is held, so other locked
                // handlers wait for the user's answer.
                if (this.pHWnd != IntPtr.Zero )
                {
                    dr = System.Windows.Forms.MessageBox.Show(new WindowWrapper(this.pHWnd), message, "Установщик",
                                System.Windows.Forms.MessageBoxButtons.AbortRetryIgnore, System.Windows.Forms.MessageBoxIcon.Warning);
                }
                else
                {
                    dr = System.Windows.Forms.MessageBox.Show(message, "Установщик", 
                                System.Windows.Forms.MessageBoxButtons.AbortRetryIgnore, System.Windows.Forms.MessageBoxIcon.Warning);
                }
                
                this.pHandler.Bootstrapper.Engine.Log(LogLevel.Standard, string.Format("INFO: ExecuteFilesInUse: Dlg result: {0}", dr));

                // Ignore continues with Ok, Retry asks the engine to check again, and Abort
                // cancels. Any other answer is treated as Ok.
                switch (dr)
                {
                    case System.Windows.Forms.DialogResult.Ignore:
                        e.Result = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Ok;
                        break;
                    case System.Windows.Forms.DialogResult.Retry:
                        e.Result = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Retry;
                        break;
                    case System.Windows.Forms.DialogResult.Cancel:
                    case System.Windows.Forms.DialogResult.Abort:
                    case System.Windows.Forms.DialogResult.No:
                        e.Result = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Cancel;
                        break;
                    default:
                        e.Result = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Ok;
                        break;
                }
            }
        }

        /// <summary>
        /// Logs every MSI message with its data items joined as "a;b;", shows the message text in
        /// Message, and always answers Ok.
        /// </summary>
        private void ExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs e)
        {
            lock (this)
            {
                string Data = string.Empty;
                foreach (string strDta in e.Data)
                {
                    Data += strDta + ";";
                }

                this.pHandler.Bootstrapper.Engine.Log(LogLevel.Standard, string.Format("INFO: ExecuteMsiMessage: MsgType: {0}; Msg: {1}; Package: {2}; Result: {3}; DisplayParams: {4}; Data: {5}",
                                                                            e.MessageType, e.Message, e.PackageId, e.Result, e.DisplayParameters, Data));

                          
                Message = e.Message;
                e.Result = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Ok;
            }
        }

        /// <summary>
        /// Acts only as a cancellation gate; the progress values in the event are not used here.
        /// </summary>
        private void ApplyProgress(object sender, ProgressEventArgs e)
        {
            lock (this)
            {
                if (iHandler.State == InstallHandler.InstallationState.Cancelled)
                {
                    e.Result = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Cancel;
                    return;
                }

                e.Result = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Ok;
            }
        }

        private void CacheAcquireProgress(object sender, CacheAcquireProgressEventArgs e)
        {
            lock (this)
            {
                // Takes the engine's overall cache percentage. With execute at 40 and cache at 60,
                // Progress becomes (60 + 40) / 2 = 50.
                cacheProgress = e.OverallPercentage;
                Progress = (cacheProgress + executeProgress) / progressPhases;
                e.Result = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Ok;
            }
        }

        private void CacheComplete(object sender, CacheCompleteEventArgs e)
        {
            lock (this)
            {
                // Forces the cache share to 100 once caching ends. With the divisor at 2, Progress
                // is then at least 50.
                cacheProgress = 100;
                Progress = (cacheProgress + executeProgress) / progressPhases;
            }
        }

        /// <summary>
        /// A non-zero Status is an error code. Win32Exception supplies its system text, with the
        /// bare number as a fallback. The text is appended to the install handler's Message, not to
        /// this model's Message.
        /// </summary>
        private void CachePackageComplete(object sender, CachePackageCompleteEventArgs e)
        {
            lock (this)
            {
                if (e.Status != 0)
                {
                    string strError = string.Empty;
                    try
                    {
                        strError = new System.ComponentModel.Win32Exception(e.Status).Message;
                    }
                    catch (Exception)
                    {
                        strError = e.Status.ToString();
                    }
                    iHandler.Message += string.Format("Не удалось обработать пакет {0}. {1}", GetPackageDescription(e.PackageId), strError);
                }
            }
        }

        /// <summary>
        /// Works like CachePackageComplete, but for a failed signature check on a cached package.
        /// </summary>
        private void CacheVerifyComplete(object sender, CacheVerifyCompleteEventArgs e)
        {
            lock(this)
            {
                if (e.Status != 0)
                {
                    string strError = string.Empty;
                    try
                    {
                        strError = new System.ComponentModel.Win32Exception(e.Status).Message;
                    }
                    catch (Exception)
                    {
                        strError = e.Status.ToString();
                    }
                    iHandler.Message += string.Format("Не удалось проверить подпись под пакетом {0}. {1}", GetPackageDescription(e.PackageId), strError);
                }
            }
        }

        /// <summary>
        /// Updates the execute share and Progress before the cancellation check, so the bar still
        /// moves during a cancelled run. The average is divided by a literal 2 here.
        /// </summary>
        private void ApplyExecuteProgress(object sender, ExecuteProgressEventArgs e)
        {
            lock (this)
            {
                executeProgress = e.OverallPercentage;
                Progress = (cacheProgress + executeProgress) / 2;

                if (iHandler.State == InstallHandler.InstallationState.Cancelled)
                {
                    e.Result = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Cancel;
                    return;
                }

                e.Result = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Ok;
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Does nothing when there are no subscribers. Handlers run on whichever thread set the
        /// property.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Explicit backing delegate behind the custom add/remove accessors. RaisePropertyChanged
        /// invokes it.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { propertyChanged += value; }
            remove { propertyChanged -= value; }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Maps an engine package id to display text. It requires the bootstrapper to be a WixBA.
        /// </summary>
        private string GetPackageDescription(string packageId)
        {
            return (pHandler.Bootstrapper as WixBA).MapPackageID(packageId);
        }
        #endregion
    }
}
