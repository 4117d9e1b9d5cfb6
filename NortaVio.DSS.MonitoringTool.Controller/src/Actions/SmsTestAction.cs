/*
 * Sends one test SMS through a SmsSender built from the given configuration manager and an
 * in-memory event log. DoAction then turns anything written to that log into a single exception.
 * The three overrides give the base action its title, turn off cancelling and ask for a success
 * message box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using NortaVio.DSS.MonitoringTool.Controller.Actions;
using NortaVio.DSS.MonitoringTool.Service.LogSender.Sms;
using NortaVio.DSS.SmsProxy.Service.Configuration;

namespace NortaVio.DSS.SmsProxy.Service.Sms
{
    /// <summary>
    /// Отправка тестового SMS через плагины рассылки службы мониторинга (SmsSender)
    /// </summary>
    internal class SmsTestAction : LongRunActionBase
    {
        private readonly SmsServiceConfigurationManager manager;
        private readonly string text;
        private readonly Dictionary<string, string> parameters;

        public SmsTestAction(SmsServiceConfigurationManager manager, string text, Dictionary<string, string> parameters, IWin32Window parentWnd)
            : base(parentWnd)
        {
            this.manager = manager;
            this.text = text;
            this.parameters = parameters;
        }

        protected override string Title => "Отправка тестового SMS";

        protected override bool CanCancel => false;

        protected override bool ShowSuccessMessageBox => true;

        protected override void DoAction()
        {
            // A new log for each run means only this send's entries are checked below.
            var log = new SmsServiceInMemoryEventLog();
            var sender = new SmsSender();
            sender.Initialize(this.manager, log);
            sender.SendMessage(this.text, this.parameters);
            // Plugin errors are logged, not thrown, by the notification manager.
            if (log.LogItems.Count != 0)
            {
                // The logged items are joined into the message, one per line. Any entry at all,
                // whatever its kind, makes the action fail.
                throw new Exception(string.Join(Environment.NewLine, log.LogItems));
            }
        }
    }
}
