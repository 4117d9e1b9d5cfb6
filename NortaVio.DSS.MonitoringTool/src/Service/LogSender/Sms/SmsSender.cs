/*
 * Watches event logs for configured event IDs and sends short text alerts through a notification
 * manager built from the SMS service configuration. Initialize with SmsMonitoringConfiguration
 * sets the recipients and registers each log with its map of IDs to descriptions; the overload
 * taking a configuration manager and an in-memory log only builds the manager. On each MonitorLogs
 * pass, CheckLogForErrors reads every log from its bookmark and folds repeated IDs into one entry
 * with a count. SendMessage then sends the combined text once per phone number, and the
 * two-argument overload turns each send into a DSSMessage. The two event-log classes receive the
 * manager's diagnostics: one keeps error text in memory, the other writes it to MonitoringToolLog.
 */
using NortaVio.DSS.Common.Notification;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Interfaces;
using NortaVio.DSS.Common.Notification.Managers;
using NortaVio.DSS.Common.Notification.Notify.Messages;
using NortaVio.DSS.Common.Plugins;
using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Configuration.Helpers;
using NortaVio.DSS.MonitoringTool.Diagnostics;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.SmsProxy.Service.Configuration;
using NortaVio.DSS.SmsProxy.Service.Diagnostics;
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Linq;
using MonitoringToolAssemblyDssPluginHelper = NortaVio.DSS.MonitoringTool.Configuration.Helpers.AssemblyDssPluginHelper;

namespace NortaVio.DSS.MonitoringTool.Service.LogSender.Sms
{
    public class SmsSender : SenderBase
    {
        /// <summary>
        /// Its event name sets the message type on every send.
        /// </summary>
        private SmsServiceConfigurationManager configurationManager;
        private INotificationInternalManager notificationManager;
        /// <summary>
        /// Per log, the watched event IDs and an optional fixed description for each; only IDs
        /// listed here are reported.
        /// </summary>
        private readonly Dictionary<EventLogQuery, Dictionary<int, string>> logsEvents = new Dictionary<EventLogQuery, Dictionary<int, string>>();

        public void Initialize(SmsMonitoringConfiguration smsConfiguration, MonitoringToolLog log)
        {
            this.configurationManager = smsConfiguration.SmsManager;
            // Errors raised by the manager are routed to MonitoringToolLog through
            // HelalthMonitorSmsServiceEventLog.
            var factory = new NotificationInternalManagerFactory(
                new SmsServiceNotifierStore(this.configurationManager),
                "NortaVio HealthMonitor SMS",
                new HelalthMonitorSmsServiceEventLog(log),
                new SmsServiceTraceLog(),
                MonitoringToolAssemblyDssPluginHelper.AssemblyResolver);

            this.notificationManager = factory.GetManager();

            SetRecipient(smsConfiguration.PhoneNumbers);

            foreach (var item in smsConfiguration.MailLogDict.Keys)
            {
                var ids = new Dictionary<int, string>();

                // An ID listed in several entries keeps the description of the first, so entries
                // ({100, 101}, "Disk") then ({101}, "Net") map both 100 and 101 to "Disk".
                foreach (var pair in smsConfiguration.MailLogDict[item])
                {
                    foreach (var id in pair.Key)
                    {
                        if (!ids.ContainsKey(id))
                        {
                            ids.Add(id, pair.Value);
                        }
                    }
                }

                this.AddLog(item, ids);
            }

            // FormatSmsErrorMessage ends each formatted event with this delimiter.
            Delimiter = "\n";
        }

        /// <summary>
        /// Sets no recipients or logs; manager errors are kept in the given in-memory log.
        /// </summary>
        public void Initialize(SmsServiceConfigurationManager configurationManager, SmsServiceInMemoryEventLog log)
        {
            this.configurationManager = configurationManager;

            var factory = new NotificationInternalManagerFactory(
                new SmsServiceNotifierStore(this.configurationManager),
                "NortaVio HealthMonitor SMS",
                log,
                new SmsServiceTraceLog(),
                MonitoringToolAssemblyDssPluginHelper.AssemblyResolver);

            this.notificationManager = factory.GetManager();
            Delimiter = "\n";
        }

        public void AddLog(string logName, Dictionary<int, string> eventIds)
        {
            try
            {
                var query = new EventLogQuery(logName, PathType.LogName);
                LogsToMonitor.Add(query, GetLastEventBookmark(query));
                logsEvents.Add(query, eventIds);
            }
            catch (Exception ex)
            {
                // Rethrown with the log name in the message and the original as inner exception.
                throw new Exception(string.Format(Resources.InvalidLogName, logName), ex);
            }
        }

        internal void SendMessage(string message)
        {
            // One notification per recipient phone number, each carrying the same text.
            foreach (var item in RecipientAddressList)
            {
                var parameters = new Dictionary<string, string>
                {
                    { "SourceDetails", "HealthMonitor" },
                    { "Phone", item }
                };

                SendMessage(message, parameters);
            }
        }

        public void SendMessage(string message, IDictionary<string, string> parameters)
        {
            // Copied with a case-insensitive comparer, so keys such as "phone" or "PHONE" also
            // match.
            var parms = new Dictionary<string, string>(parameters, StringComparer.OrdinalIgnoreCase);

            if (!parms.TryGetValue("SourceDetails", out var sourceDetails))
            {
                sourceDetails = string.Empty;
            }

            if (!parms.TryGetValue("Phone", out var phone))
            {
                // A missing phone number aborts the send, naming the source details in the
                // message.
                throw new InvalidOperationException("Не удалось получить мобильный номер. Имя экземпляра: [" + sourceDetails + "]");
            }

            DSSMessage msg = new DSSMessage(EventTypeEnum.None)
            {
                Destinations = DestinationDictionary.FromPhone(phone)
            };

            // Enum.TryParse here is case-sensitive and also accepts numeric strings; an empty or
            // unknown name throws before anything is sent.
            if (string.IsNullOrEmpty(configurationManager.Event.Name)
                || !Enum.TryParse(configurationManager.Event.Name, out EventTypeEnum eventTypeEnum))
            {
                throw new InvalidOperationException("Не удалось распознать событие по имени. Имя события: [" + configurationManager.Event.Name + "]");
            }

            msg.Type = eventTypeEnum;
            msg.Parameters.Add("SourceDetails", sourceDetails);
            msg.Parameters.Add("DocumentInfo", message);
            msg.Text = message;
            this.notificationManager.Notify(msg);
        }

        public override void MonitorLogs(out Exception outputEx)
        {
            if (IsEnable)
            {
                try
                {
                    // Iterates over a copy of the keys because bookmarks are written back into
                    // LogsToMonitor during the loop.
                    foreach (var query in new List<EventLogQuery>(LogsToMonitor.Keys))
                    {
                        EventBookmark bookmark = LogsToMonitor[query];
                        // A null bookmark is replaced by the log's first event; a log still
                        // without one is skipped this pass.
                        if (bookmark == null)
                        {
                            bookmark = GetFirstEventBookmark(query);
                            if (bookmark == null)
                            {
                                continue;
                            }
                        }

                        CheckLogForErrors(query, ref bookmark, out string errors);

                        if (errors != string.Empty)
                        {
                            // If sending throws, the bookmark is not stored, so the same records
                            // are read and sent again on the next pass, including to recipients
                            // who already got them.
                            SendMessage(errors ?? "");
                        }

                        LogsToMonitor[query] = bookmark;
                    }

                    outputEx = null;
                }
                catch (Exception eventEx)
                {
                    // Any failure ends the pass; the error is formatted through ExceptionFormatter
                    // and wrapped with the MailSendError resource text.
                    outputEx = new Exception(
                        string.Format(Resources.MailSendError,
                        ExceptionFormatter.FormatException(eventEx)),
                        eventEx);
                }
            }
            else
            {
                outputEx = null;
            }
        }

        /// <summary>
        /// Moves bookmark to the last record read and returns one entry per watched event ID in
        /// errors, or an empty string when none occurred.
        /// </summary>
        private void CheckLogForErrors(EventLogQuery query, ref EventBookmark bookmark, out string errors)
        {
            // Event ID to the text formatted for its first occurrence and the number of
            // occurrences in this pass.
            var byEvent = new Dictionary<int, (string last, int counter)>();

            using (SafeEventLogReader logReader = new SafeEventLogReader(query, bookmark))
            {
                // As in the mail sender, the first record is the bookmarked one, checked on the previous pass.
                logReader.ReadEventSafe();
                EventRecord record = logReader.ReadEventSafe();
                while (record != null)
                {
                    // Moved for every record read, watched or not.
                    bookmark = record.Bookmark;
                    if (this.logsEvents[query].Keys.Contains(record.Id))
                    {
                        if (byEvent.ContainsKey(record.Id))
                        {
                            var pair = byEvent[record.Id];
                            // Later occurrences only raise the count; their text is not used.
                            byEvent[record.Id] = (pair.last, pair.counter + 1);
                        }
                        else
                        {
                            byEvent[record.Id] = (FormatSmsErrorMessage(record, this.logsEvents[query]), 1);
                        }
                    }

                    record = logReader.ReadEventSafe();
                }
            }

            errors = string.Empty;

            foreach (var pair in byEvent)
            {
                // An ID seen three times gives its text, which already ends with Delimiter,
                // followed by " (x3)", as in "Log: 100 - Disk\n (x3)"; entries are joined by
                // spaces, the trailing space is trimmed, and an empty map leaves errors empty so
                // no SMS is sent.
                string SMS = pair.Value.counter == 1 ? pair.Value.last : pair.Value.last + string.Format(" (x{0})", pair.Value.counter);
                errors += SMS + " ";
            }

            errors = errors.TrimEnd(' ');
        }

        /// <summary>
        /// evt.Id must be a key of eventDescriptionList, which CheckLogForErrors ensures before
        /// calling.
        /// </summary>
        private string FormatSmsErrorMessage(EventRecord evt, Dictionary<int, string> eventDescriptionList)
        {
            string evtDescription = string.Empty;

            // A configured description wins; for any other log with none, the description part
            // stays empty.
            if (!string.IsNullOrEmpty(eventDescriptionList[evt.Id]))
            {
                evtDescription = eventDescriptionList[evt.Id];
            }
            else if (evt.LogName == "NortaVio-DSS-HealthMonitor/Admin")
            {
                // The event's own description is shortened to its first part: "Disk full\nat X ->
                // Y" is cut at "->" to "Disk full\nat X " and then at the first line break to
                // "Disk full".
                evtDescription = GetEventDescriptionSafe(evt, false);

                if (evtDescription.Contains("->"))
                {
                    evtDescription = evtDescription.Split(new[] { "->" }, StringSplitOptions.None)[0];
                }

                if (evtDescription.Contains("\n"))
                {
                    evtDescription = evtDescription.Split("\n".ToCharArray())[0];
                }
            }

            return $"{evt.LogName}: {evt.Id} - {evtDescription}" + Delimiter;
        }
    }

    /// <summary>
    /// Журнал СМС-сервиса
    /// </summary>
    public class SmsServiceInMemoryEventLog : INotificationEventLog, INotificationPluginEventLog
    {
        #region Конструкторы

        public SmsServiceInMemoryEventLog()
        {
            LogItems = new List<string>();
        }

        #endregion

        #region Реализация INotificationEventLog

        /// <summary>
        /// Each entry is the message, a newline, and the formatted exception or nothing.
        /// </summary>
        public List<string> LogItems { get; private set; }

        /// <summary>
        /// The action argument is not used; the info, warning and trace calls below are ignored.
        /// </summary>
        public void HandleError(NotificationActionsEnum action, string message, Exception ex)
        {
            string exMessage = string.Empty;
            if (ex != null)
            {
                exMessage = ExceptionFormatter.FormatException(ex);
            }

            string logMessage = message + Environment.NewLine + exMessage;
            LogItems.Add(logMessage);
        }

        public void HandleError(NotificationActionsEnum action, string message)
        {
            this.HandleError(action, message, null);
        }

        public void HandleInfo(NotificationActionsEnum action, string message) { }

        public void HandleWarning(NotificationActionsEnum action, string message) { }

        /// <summary>
        /// Plugin errors are recorded as Parser-action errors.
        /// </summary>
        public void NotificationPluginError(string pluginType, string message, Exception ex)
        {
            this.HandleError(NotificationActionsEnum.Parser, message, ex);
        }

        public void NotificationPluginInfo(string pluginType, string message) { }

        public void NotificationPluginTrace(string pluginType, string message) { }

        #endregion
    }

    public class HelalthMonitorSmsServiceEventLog : INotificationEventLog, INotificationPluginEventLog
    {
        private readonly MonitoringToolLog log;

        #region Конструкторы

        public HelalthMonitorSmsServiceEventLog(MonitoringToolLog log)
        {
            this.log = log;
        }

        #endregion

        #region Реализация INotificationEventLog

        /// <summary>
        /// Every error, whatever its action, is written as an SmsNotifierConfigurationFailed event
        /// with the formatted exception after the message.
        /// </summary>
        public void HandleError(NotificationActionsEnum action, string message, Exception ex)
        {
            string exMessage = string.Empty;
            if (ex != null)
            {
                exMessage = ExceptionFormatter.FormatException(ex);
            }

            string logMessage = message + Environment.NewLine + exMessage;

            log.GenericErrorEvent(GenericErrorEvents.SmsNotifierConfigurationFailed, logMessage);
        }

        public void HandleError(NotificationActionsEnum action, string message)
        {
            this.HandleError(action, message, null);
        }

        public void HandleInfo(NotificationActionsEnum action, string message) { }

        public void HandleWarning(NotificationActionsEnum action, string message) { }

        public void NotificationPluginError(string pluginType, string message, Exception ex)
        {
            this.HandleError(NotificationActionsEnum.Parser, message, ex);
        }

        public void NotificationPluginInfo(string pluginType, string message) { }

        public void NotificationPluginTrace(string pluginType, string message) { }

        #endregion
    }
}
