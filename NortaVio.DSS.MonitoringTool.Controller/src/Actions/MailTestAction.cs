/*
 * Sends one test mail through the given SMTP client, repeating the send up to a set number of
 * times, as a long-running action. The three overrides give the base action its title, turn off
 * cancelling and ask for a success message box.
 */
using System;
using System.Net.Mail;
using System.Windows.Forms;

namespace NortaVio.DSS.MonitoringTool.Controller.Actions
{
    /// <summary>
    /// Отправка тестового письма с заданным числом попыток
    /// </summary>
    internal class MailTestAction : LongRunActionBase
    {
        private readonly MailMessage message;
        private readonly SmtpClient client;
        private readonly int tryCount;

        public MailTestAction(MailMessage message, SmtpClient client, int tryCount, IWin32Window parentWnd)
            : base(parentWnd)
        {
            this.message = message;
            this.client = client;
            this.tryCount = tryCount;
        }

        protected override string Title => "Отправка тестового письма";

        protected override bool CanCancel => false;

        protected override bool ShowSuccessMessageBox => true;

        protected override void DoAction()
        {
            // The last failure is reported once every attempt has failed.
            for (int i = 1; ; i++)
            {
                // The filter silently swallows the failures of attempts 1 to tryCount−1 and lets
                // the failure of attempt tryCount escape. With tryCount 3, two failures are
                // swallowed and a third propagates. A tryCount of 1, 0 or less gives a single
                // attempt. Attempts follow each other with no pause.
                try
                {
                    this.client.Send(this.message);
                    return;
                }
                catch (Exception) when (i < this.tryCount)
                {
                }
            }
        }
    }
}
