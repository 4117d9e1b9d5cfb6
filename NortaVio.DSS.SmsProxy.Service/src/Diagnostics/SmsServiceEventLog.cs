/*
 * Adapts the notification library's and its plugins' event-log interfaces to the Windows
 * Application log. Errors from either interface are written under the fixed source name, with the
 * formatted exception text appended when there is one. Info, warning and trace calls are dropped.
 * Notification errors use event ID 1337 and plugin errors use 1338, so the two kinds can be told
 * apart in the event viewer.
 */
using System;
using System.Diagnostics;
using NortaVio.DSS.Common.Notification;
using NortaVio.DSS.Common.Notification.Entities;
using NortaVio.DSS.Common.Plugins;
using NortaVio.DSS.Common.Utils;

namespace NortaVio.DSS.SmsProxy.Service.Diagnostics
{
    /// <summary>
    /// Лог событий
    /// </summary>
    public class SmsServiceEventLog : INotificationEventLog, INotificationPluginEventLog
    {
        /// <summary>
        /// Source name for every entry; WriteEntry with a source name that is not yet registered
        /// tries to create it, which needs rights to do so.
        /// </summary>
        private const string Source = "NortaVio SMS Service";
        private const string Log = "Application";
        private readonly string instanceUniqueId;

        /// <summary>
        /// Создать новый экземпляр события
        /// </summary>
        /// <param name="uniqueId">Уникальный идентификатор записи/события</param>
        public SmsServiceEventLog(string uniqueId)
        {
            instanceUniqueId = uniqueId;
        }

        #region INotificationEventLog

        public void HandleError(NotificationActionsEnum action, string message, Exception ex)
        {
            // With no exception the message is followed by a newline and nothing more.
            string exMsg = string.Empty;
            if (ex != null)
                exMsg = ExceptionFormatter.FormatException(ex);

            string msg = message + Environment.NewLine + exMsg;
            // ID 1337 marks errors that come from the notification manager.
            EventLog.WriteEntry(Source, msg, EventLogEntryType.Error, 1337);
        }

        public void HandleError(NotificationActionsEnum action, string message)
        {
            // Passing null skips exception formatting, so only the message text is logged.
            HandleError(action, message, null);
        }

        public void HandleInfo(NotificationActionsEnum action, string message)
        {
            // выбрасываем по причине их избыточности
        }

        public void HandleWarning(NotificationActionsEnum action, string message)
        {
            // выбрасываем по причине их избыточности
        }

        #endregion

        #region INotificationPluginEventLog

        public void NotificationPluginError(string pluginType, string message, Exception ex)
        {
            string exMsg = string.Empty;
            if (ex != null)
                exMsg = ExceptionFormatter.FormatException(ex);

            string msg = message + Environment.NewLine + exMsg;
            // ID 1338 marks plugin errors, separating them from manager errors.
            EventLog.WriteEntry(Source, msg, EventLogEntryType.Error, 1338);
        }

        public void NotificationPluginInfo(string pluginType, string message)
        {
            // выбрасываем
        }

        public void NotificationPluginTrace(string pluginType, string message)
        {
            // выбрасываем
        }

        #endregion
    }
}
