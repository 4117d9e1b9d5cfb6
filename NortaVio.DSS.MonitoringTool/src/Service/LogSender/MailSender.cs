/*
 * Watches Windows event logs and emails Error and Critical records. Warnings are included at most
 * once per configurable window. The mail body is an HTML table, and the class can also send a
 * periodic plain-text heartbeat. Inititialize must run first: it stores the SMTP settings and
 * registers each log with the bookmark GetLastEventBookmark returns, and Enable refuses to run
 * without it. On each MonitorLogs pass, every registered log is read from its stored bookmark by
 * CheckLogForErrors, which rebuilds the shared NewHtmlBuilder table for that log; SendMessage
 * mails the rendered table with retries, and the advanced bookmark is stored back.
 */
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester;
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Net;
using System.Net.Mail;

namespace NortaVio.DSS.MonitoringTool.Service.LogSender
{
    /// <summary>
    /// Relies on SenderBase for LogsToMonitor, the recipient list, TryCount and IsEnable; this
    /// class adds the per-log exclusion lists and the mail-specific timing.
    /// </summary>
    internal class MailSender : SenderBase
    {
        private SmtpMonitoringConfiguration configuration;
        /// <summary>
        /// Event IDs to ignore per log, keyed by the same query object that keys LogsToMonitor, so
        /// AddLog must add to both.
        /// </summary>
        private readonly Dictionary<EventLogQuery, List<int>> logsExceptions = new Dictionary<EventLogQuery, List<int>>();
        /// <summary>
        /// Starts at DateTime.MinValue, so the first pass always falls outside the window and
        /// includes warnings.
        /// </summary>
        private DateTime lastWarningSendTime;
        /// <summary>
        /// One day until SetWarningDelta replaces it.
        /// </summary>
        private TimeSpan warningSendingDelta = new TimeSpan(1, 0, 0, 0);
        private readonly NewHtmlBuilder htmlBuilder;
        /// <summary>
        /// Starts at DateTime.MinValue, so once a period is set the first HeartBeat call sends at
        /// once.
        /// </summary>
        private DateTime lastHeartBeatTime;
        /// <summary>
        /// Null means HeartBeat never sends.
        /// </summary>
        private TimeSpan? heartBeatTimeSpan;

        public MailSender()
        {
            htmlBuilder = new NewHtmlBuilder();
        }

        public MailSender(int tryCount) : this()
        {
            TryCount = tryCount;
        }

        /// <summary>
        /// Months count as 30 days and years as 365, so delta 2 with Months gives a 60-day window;
        /// a delta below 1 throws, as does any scale other than the four handled here.
        /// </summary>
        public void SetWarningDelta(int delta, TimeScale scale)
        {
            if (delta < 1)
            {
                throw new InvalidDataException(string.Format(Resources.InvalidWarningPeriod, delta));
            }

            if (scale == TimeScale.Hours)
            {
                warningSendingDelta = new TimeSpan(delta, 0, 0); return;
            }
            if (scale == TimeScale.Days)
            {
                warningSendingDelta = new TimeSpan(delta, 0, 0, 0); return;
            }
            if (scale == TimeScale.Months)
            {
                warningSendingDelta = new TimeSpan(delta * 30, 0, 0, 0); return;
            }
            if (scale == TimeScale.Years)
            {
                warningSendingDelta = new TimeSpan(delta * 365, 0, 0, 0); return;
            }
            throw new ArgumentNullException("scale");
        }

        /// <summary>
        /// Steps run in order, so an invalid log name or warning delta throws midway and leaves the
        /// logs registered before it in place.
        /// </summary>
        public void Inititialize(SmtpMonitoringConfiguration configuration)
        {
            this.configuration = configuration;

            TryCount = this.configuration.TryCount;
            SetRecipient(this.configuration.SendTo);

            foreach (var pair in this.configuration.MailLogDict)
            {
                this.AddLog(pair.Key, pair.Value);
            }

            this.SetWarningDelta(this.configuration.WarningDelta, this.configuration.WarningScale);

            if (this.configuration.HeartBeatPeriod != null)
            {
                // The period is read as minutes: 90 gives a span of 1 h 30 min.
                this.heartBeatTimeSpan = new TimeSpan(0, (int)this.configuration.HeartBeatPeriod, 0);
            }

            // CheckLogForErrors recreates the table for each log anyway.
            htmlBuilder.Init();
        }

        public void AddLog(string logName, List<int> exceptionIDs)
        {
            try
            {
                var query = new EventLogQuery(logName, PathType.LogName);
                // A null bookmark stored here is resolved by MonitorLogs on a later pass.
                LogsToMonitor.Add(query, GetLastEventBookmark(query));
                logsExceptions.Add(query, exceptionIDs);
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with the log name in the message and the original as
                // inner exception.
                throw new Exception(string.Format(Resources.InvalidLogName, logName), ex);
            }
        }

        public override void MonitorLogs(out Exception outputEx)
        {
            try
            {
                if (IsEnable)
                {
                    try
                    {
                        // The loop writes bookmarks back into LogsToMonitor, so it iterates over a
                        // copy of the keys rather than the live key collection.
                        var logs = new List<EventLogQuery>(LogsToMonitor.Keys);
                        bool sendWarningMessageAboutErrors = false;

                        foreach (var query in logs)
                        {
                            EventBookmark bookmark = LogsToMonitor[query];
                            // A null bookmark comes from AddLog or from the reset in
                            // CheckLogForErrors; the log's first event is used instead, and a log
                            // still without one is skipped this pass.
                            if (bookmark == null)
                            {
                                bookmark = GetFirstEventBookmark(query);
                                if (bookmark == null)
                                {
                                    continue;
                                }
                            }

                            // With a one-day window and a last warning mail at 10:00, a pass at
                            // 09:59 next day excludes warnings and one at 10:00 includes them;
                            // lastWarningSendTime changes only after the loop, so every log in a
                            // pass gets the same answer.
                            var warnSend = DateTime.Now.CompareTo(lastWarningSendTime.Add(warningSendingDelta)) >= 0;
                            CheckLogForErrors(query, ref bookmark, warnSend, out string errors, out bool warningsFound);

                            if (errors != string.Empty)
                            {
                                // The subject says Errors even when the table holds only warnings;
                                // if sending throws, the bookmark below is not stored, so the same
                                // records are read and mailed again on the next pass.
                                SendMessage(this.configuration.SmtpSubjectHeader + ": Errors", errors, TryCount, true);   
                            }

                            // The window restarts only when warnings were actually found, so a
                            // pass without warnings leaves it open for the next pass.
                            if (warnSend && warningsFound)
                            {
                                sendWarningMessageAboutErrors = true;
                            }

                            LogsToMonitor[query] = bookmark;
                        }

                        if (sendWarningMessageAboutErrors)
                        {
                            lastWarningSendTime = DateTime.Now;
                        }

                        outputEx = null;
                    }
                    catch (Exception eventEx)
                    {
                        // A failure in any log ends the pass; logs handled before it keep their
                        // advanced bookmarks.
                        outputEx = new Exception(string.Format(Resources.MailSendError, eventEx.Message), eventEx);
                    }
                }
                else
                {
                    outputEx = null;
                }

                // Runs even when the sender is disabled or the pass failed.
                HeartBeat();
            }
            catch (Exception heartBeatEx)
            {
                // A heartbeat failure replaces outputEx, including any error set by the log pass
                // above.
                outputEx = new Exception(string.Format(Resources.MailSendError, heartBeatEx.Message), heartBeatEx);
            }
        }

        /// <summary>
        /// Requires Inititialize to have run, since every send reads its SMTP settings from
        /// configuration.
        /// </summary>
        public override void Enable()
        {
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            base.Enable();
        }

        /// <summary>
        /// Collects non-excluded Error and Critical records, plus Warning records when
        /// includeWarnings is set, into the shared table; errors receives the rendered HTML or an
        /// empty string.
        /// </summary>
        private void CheckLogForErrors(EventLogQuery query, ref EventBookmark bookmark, bool includeWarnings, out string errors, out bool warningsFound)
        {
            bool errorsFound = false;
            warningsFound = false;

            using (SafeEventLogReader logReader = new SafeEventLogReader(query, bookmark))
            {
                EventRecord record = null;
                try
                {
                    // skip first record, because it was checked on previous mothod call
                    if (logReader.ReadEventSafe() != null)
                    {
                        record = logReader.ReadEventSafe();
                    }
                    else
                    {
                        // Nothing past the bookmark: bookmark and warningsFound stay unchanged.
                        errors = string.Empty;
                        return;
                    }
                }
                catch (InvalidOperationException)
                {
                    // Clearing the bookmark in both the ref argument and LogsToMonitor makes the
                    // next pass restart from the log's first event; the exception still reaches
                    // MonitorLogs.
                    bookmark = null;
                    LogsToMonitor[query] = null;
                    throw;
                }

                // A fresh table per log, so each mail holds only this log's records.
                htmlBuilder.Init();
                while (record != null)
                {
                    // Advanced for every record, excluded or not, so no record is read twice.
                    bookmark = record.Bookmark;
                    if (!logsExceptions[query].Contains(record.Id))
                    {
                        if (record.Level != null)
                        {
                            // StandardEventLevel Critical is 1 and Error is 2; records with no
                            // level are never collected.
                            if (record.Level.Value == (int)StandardEventLevel.Error || record.Level.Value == (int)StandardEventLevel.Critical)
                            {
                                htmlBuilder.AddLogToTable(record);
                                errorsFound = true;
                            }
                        }

                        if (includeWarnings)
                        {
                            if (record.Level != null)
                            {
                                if ((record.Level.Value == (int)StandardEventLevel.Warning))
                                {
                                    htmlBuilder.AddLogToTable(record);
                                    // errorsFound is set for warnings too, so a log with only
                                    // warnings still yields a mail body.
                                    errorsFound = true;
                                    warningsFound = true;
                                }
                            }
                        }
                    }

                    record = logReader.ReadEventSafe();
                }

                if (errorsFound)
                {
                    errors = htmlBuilder.GetHtmlString();
                }
                else
                {
                    errors = String.Empty;
                }
            }
        }

        /// <summary>
        /// Sent as plain text with a single attempt.
        /// </summary>
        public void SendTrackingTestEnabled(string body)
        {
            SendMessage(this.configuration.SmtpSubjectHeader + ": Отслеживание тестов", body);
        }

        private void SendMessage(string subject, string body, int tryCount = 1, bool isBodyHtml = false)
        {
            try
            {
                var message = new MailMessage
                {
                    Subject = subject,
                    Body = body,
                    From = new MailAddress(this.configuration.SmtpFrom),
                    IsBodyHtml = isBodyHtml
                };

                // A malformed address makes message.To.Add throw before any connection is opened.
                foreach (var address in RecipientAddressList)
                {
                    message.To.Add(address);
                }

                using (var smtpClient = new SmtpClient())
                {
                    smtpClient.UseDefaultCredentials = this.configuration.SmtpDefaultCredentials;
                    // Explicit credentials are set only when default credentials are not used,
                    // since setting Credentials in SmtpClient replaces the default credentials.
                    if (!this.configuration.SmtpDefaultCredentials)
                    {
                        smtpClient.Credentials = new NetworkCredential(this.configuration.SmtpUsername, this.configuration.SmtpPassword);
                    }
                    smtpClient.EnableSsl = this.configuration.SmtpEnableSsl;
                    smtpClient.Port = this.configuration.SmtpPort;
                    smtpClient.Host = this.configuration.SmtpHost;
                    smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;

                    // With tryCount 3, failures on the first two attempts are swallowed and a
                    // third failure is rethrown; a tryCount of zero or less sends nothing and
                    // raises no error.
                    for (int i = 0; i < tryCount; i++)
                    {
                        try
                        {
                            smtpClient.Send(message);
                            break;
                        }
                        catch (Exception)
                        {
                            if (i == tryCount - 1)
                            {
                                throw;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// With a 60-minute period and a last send at 12:00, a call at exactly 13:00 does not send
        /// but any later call does.
        /// </summary>
        private void HeartBeat()
        {
            if (!heartBeatTimeSpan.HasValue)
            {
                return;
            }

            var now = DateTime.Now;
            var nextHeartBeat = lastHeartBeatTime + heartBeatTimeSpan;
            if (now > nextHeartBeat)
            {
                SendMessage(this.configuration.SmtpSubjectHeader + ": HeartBeat", "Служба мониторинга активна");
                // Updated only after a successful send, so a failed heartbeat is tried again on
                // the next pass.
                lastHeartBeatTime = DateTime.Now;
            }
        }
    }
}
