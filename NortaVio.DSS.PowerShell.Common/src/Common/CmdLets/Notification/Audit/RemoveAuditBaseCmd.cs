/*
 * Removes the audit setup in three independent steps: matching notifiers first, then matching
 * transport plugins, then matching formatter plugins. Each step runs in its own try block, so a
 * failure in one does not stop the rest. Error texts, each with the full inner exception chain
 * from FormatException, are collected and written as a single warning at the end. When nothing
 * matches, nothing is removed and no warning is written.
 */
using System;
using System.Linq;
using System.Management.Automation;
using System.Text;
using NortaVio.DSS.Common.Notification.Data;
using NortaVio.DSS.Common.Notification.Managers;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Notification.Audit
{
    public class RemoveAuditBaseCmd : PSCmdletBase
    {
        private const string AuditPluginTypeName = "NortaVio.DSS.Audit.AuditPlugin.AuditPlugin,DSS.Audit.AuditPlugin";
        private const string FormatterPluginTypeName = "NortaVio.DSS.MessageFormatter.AuditFormatter,DSS.MessageFormatter";
        /// <summary>
        /// All three names are compared whole and case-insensitively with
        /// AssemblyQualifiedTypeName, so a registration whose stored name differs in any other way,
        /// such as added version info, is left in place.
        /// </summary>
        private const string AuditNotifierTypeName = "NortaVio.DSS.Common.Notification.Notify.Notifiers.AuditNotifier,NortaVio.DSS.Common.Notification";

        protected override PsConfigurationType ConfigurationType
        {
            get { return PsConfigurationType.Audit; }
        }

        protected sealed override void ProcessRecordOverride()
        {
            var sb = new StringBuilder();
            try
            {
                // The notifier is removed before the plugins that it references by transport and
                // formatter ID.
                RemoveAuditNotifier();
            }
            catch (Exception exc)
            {
                sb.Append(string.Format("Произошла ошибка при удалении модуля оповещения типа Audit:\n{0}", FormatException(exc)));
            }

            try
            {
                RemoveAuditPlugin();
            }
            catch (Exception exc)
            {
                sb.Append(string.Format("Произошла ошибка при удалении плагина типа Audit:\n{0}", FormatException(exc)));
            }

            try
            {
                RemoveFormatterPlugin();
            }
            catch (Exception exc)
            {
                sb.Append(string.Format("Произошла ошибка при удалении плагина типа Formatter:\n{0}", FormatException(exc)));
            }

            // The three error texts are appended without separators, and each already ends with a
            // line break from FormatException.
            if (!string.IsNullOrEmpty(sb.ToString()))
                WriteWarning(sb.ToString());
        }

        /// <summary>
        /// Удалить оповещения типа аудит
        /// </summary>
        protected void RemoveAuditNotifier()
        {
            var descriptions = GetManager<NotificationManagerFactory>().NotifierDescriptions;

            // Every matching notifier is removed, not just the first; the description list is read
            // once before the loop.
            foreach (var description in descriptions.Where(x => string.Equals(x.Type.AssemblyQualifiedTypeName, AuditNotifierTypeName, StringComparison.InvariantCultureIgnoreCase)))
            {
                GetManager<NotificationManagerFactory>().UnregisterNotifier(description.ID);
            }
        }

        /// <summary>
        /// Удалить плагин типа аудит
        /// </summary>
        protected void RemoveAuditPlugin()
        {
            var descriptions = GetManager<NotificationManagerFactory>().PluginDescriptions;

            // Removes all plugin descriptions with the transport type name, whether or not a
            // notifier still uses them.
            foreach (var description in descriptions.Where(x => string.Equals(x.TypeDescription.AssemblyQualifiedTypeName, AuditPluginTypeName, StringComparison.InvariantCultureIgnoreCase)))
            {
                GetManager<NotificationManagerFactory>().UnregisterPlugin(description.ID);
            }
        }

        /// <summary>
        /// Удалить плагин типа formatter для аудита
        /// </summary>
        protected void RemoveFormatterPlugin()
        {
            var descriptions = GetManager<NotificationManagerFactory>().PluginDescriptions;

            // Removes all plugin descriptions with the formatter type name in the same way.
            foreach (var description in descriptions.Where(x => string.Equals(x.TypeDescription.AssemblyQualifiedTypeName, FormatterPluginTypeName, StringComparison.InvariantCultureIgnoreCase)))
            {
                GetManager<NotificationManagerFactory>().UnregisterPlugin(description.ID);
            }
        }

        /// <summary>
        /// Формирование сообщения из исключения
        /// </summary>
        /// <param name="exc">Исключение</param>
        /// <returns>Очередная строка сообщения</returns>
        protected string FormatException(Exception exc)
        {
            // Walks the InnerException chain outermost first, one message per line; a wrapper with
            // one inner exception gives two lines, and null gives an empty string.
            var sb = new StringBuilder();
            while (exc != null)
            {
                sb.AppendLine(exc.Message);
                exc = exc.InnerException;
            }
            return sb.ToString();
        }
    }
}
