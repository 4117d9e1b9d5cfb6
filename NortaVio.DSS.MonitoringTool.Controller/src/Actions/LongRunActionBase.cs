/*
 * Runs a subclass's work on a thread-pool task while a modal wait dialog blocks the owner window,
 * then reports the outcome. Run builds the dialog and starts DoAction once it is shown. A
 * continuation marshals back to the UI thread to set done and close the dialog. After ShowDialog
 * returns, the done flag and any captured exception decide IsSuccess and which message box, if
 * any, appears. Subclasses supply Title, CanCancel, ShowSuccessMessageBox and DoAction.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace NortaVio.DSS.MonitoringTool.Controller.Actions
{
    /// <summary>
    /// Длительное действие: выполняется в фоновом потоке, пока открыто окно ожидания;
    /// по завершении показывает ошибку или сообщение об успехе
    /// </summary>
    internal abstract class LongRunActionBase
    {
        /// <summary>
        /// Окно-владелец окна ожидания и сообщений (может отсутствовать)
        /// </summary>
        private readonly IWin32Window parentWnd;

        /// <summary>
        /// Control.FromHandle yields null when no control in this process owns the handle, so
        /// parentWnd may be null.
        /// </summary>
        protected LongRunActionBase(IntPtr parentWndHwnd)
            : this(Control.FromHandle(parentWndHwnd))
        {
        }

        protected LongRunActionBase(IWin32Window parentWnd)
        {
            this.parentWnd = parentWnd;
        }

        /// <summary>
        /// Заголовок окна ожидания и сообщений
        /// </summary>
        protected abstract string Title { get; }

        /// <summary>
        /// Можно ли прервать ожидание
        /// </summary>
        protected abstract bool CanCancel { get; }

        /// <summary>
        /// Показывать ли сообщение об успешном выполнении
        /// </summary>
        protected abstract bool ShowSuccessMessageBox { get; }

        /// <summary>
        /// Действие выполнено без ошибок
        /// </summary>
        public bool IsSuccess { get; private set; }

        /// <summary>
        /// Собственно действие (выполняется в фоновом потоке)
        /// </summary>
        protected abstract void DoAction();

        /// <summary>
        /// Выполнить действие
        /// </summary>
        public void Run()
        {
            Exception error = null;
            // Only the UI-thread continuation sets this, so it stays false when Cancel closes the
            // dialog first.
            bool done = false;
            using (var waitForm = new Form
            {
                Text = this.Title,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterParent,
                ControlBox = false,
                ShowInTaskbar = false,
                ClientSize = new Size(320, 80)
            })
            {
                waitForm.Controls.Add(new Label { Text = "Пожалуйста, подождите...", AutoSize = true, Location = new Point(20, 20) });
                if (this.CanCancel)
                {
                    // A button with DialogResult.Cancel closes the modal dialog on click without
                    // touching done.
                    var cancelButton = new Button { Text = "Отмена", Location = new Point(225, 45), DialogResult = DialogResult.Cancel };
                    waitForm.Controls.Add(cancelButton);
                }

                // Starting on Shown means the form's handle exists before the continuation calls
                // BeginInvoke, which needs one. Exceptions are caught inside, so the continuation
                // always runs after DoAction ends.
                waitForm.Shown += (s, e) => Task.Run(() =>
                {
                    try
                    {
                        this.DoAction();
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                }).ContinueWith(t => waitForm.BeginInvoke(new MethodInvoker(() =>
                {
                    done = true;
                    // Assigning DialogResult closes the modal form, so ShowDialog returns.
                    waitForm.DialogResult = DialogResult.OK;
                })));
                waitForm.ShowDialog(this.parentWnd);
            }

            // Reached after Cancel: IsSuccess is false and no message is shown.
            if (!done)
            {
                this.IsSuccess = false;
                return;
            }

            if (error != null)
            {
                this.IsSuccess = false;
                // Shows the exception and its inner exceptions' messages, one per line.
                MessageBox.Show(this.parentWnd, string.Join(Environment.NewLine, MonitoringHelper.GetAllInnerExceptionMessages(error)),
                    this.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            this.IsSuccess = true;
            if (this.ShowSuccessMessageBox)
            {
                MessageBox.Show(this.parentWnd, "Операция успешно завершена", this.Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
