/*
 * Imports audit records from a text file into the audit store. ProcessFile reads the whole file
 * first, deserializing each line as one AuditMessage with Json.NET. ProcessRecordOverride then
 * takes the first notifier description of destination type Audit and creates its transport plugin
 * as the sender and its formatter plugin. It formats each message's Text and sends the messages
 * one at a time. Records that fail formatting, or that the service rejects with a unique
 * constraint fault, are skipped with a warning, and any other send error ends the run.
 */
using System;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.ServiceModel;
using NortaVio.DSS.Common.Notification;
using NortaVio.DSS.Common.Notification.Audit;
using NortaVio.DSS.Common.Notification.Data;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Managers;
using NortaVio.DSS.Common.Notification.Notify;
using NortaVio.DSS.Common.Notification.Notify.Messages;
using NortaVio.DSS.Common.Notification.Notify.Notifiers;
using NortaVio.DSS.Common.Utils.Messages;
using NortaVio.DSS.Common.Plugins;
using Newtonsoft.Json;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Notification.Audit
{
    /// <summary>
    /// Базовый класс для импорта записей аудита из файла.
    /// </summary>
    public class ImportDssAuditRecordsBaseCmd : PSCmdletBase
    {
        /// <summary>
        /// Путь к файлу с записями
        /// </summary>
        [ValidateNotNull]
        [Parameter(Mandatory = true, HelpMessage = "Путь к файлу с записями аудита")]
        public string FilePath { get; set; }

        protected sealed override void ProcessRecordOverride()
        {
            // Проверка наличия файла
            if (!File.Exists(FilePath))
                throw new InvalidOperationException("Файл [" + FilePath + "] не найден.");

            var factory = GetManager<NotificationManagerFactory>();

            // Формирование формата
            var transportPluginDescription = factory.NotifierDescriptions
                .FirstOrDefault(x => x.Type.Type == DestinationTypeEnum.Audit);
            if (transportPluginDescription == null)
                throw new InvalidOperationException(string.Format("Модуль оповещения типа [{0}] не зарегистрирован.", PluginTypeEnum.Audit));
            // Hard casts: if the registered transport plugin is not an IAuditPlugin or the
            // formatter not an IMessageFormatter, an InvalidCastException stops the cmdlet before
            // the file is read.
            var sender = (IAuditPlugin)factory.CreatePluginFromDescription(transportPluginDescription.TransportPluginDescription);
            var formatter = (IMessageFormatter)factory.CreatePluginFromDescription(transportPluginDescription.FormatterPluginDescription);

            // All lines are deserialized before the first send, so one malformed line throws from
            // ProcessFile and nothing from the file is imported.
            foreach (var auditMessage in ProcessFile())
            {
                // A line that deserializes to null, such as one holding the JSON literal null, is
                // skipped with no warning.
                if (auditMessage == null)
                    continue;
                try
                {
                    // The message is wrapped with an empty default address only to give the
                    // formatter its input, and the formatted string replaces Text before the send.
                    auditMessage.Text =
                        formatter.Format(new DSSTargetedMessage(new Address
                        {
                            RecipientType = RecipientTypeEnum.Default,
                            SendTo = string.Empty
                        }, auditMessage));
                }
                catch (Exception)
                {
                    WriteWarning("Ошибка при форматировании сообщения c уникальными идентификатором [" + auditMessage.UniqueId + "].");
                    // A record that cannot be formatted is not sent; the exception itself is
                    // dropped and only its UniqueId reaches the warning.
                    continue;
                }
                try
                {
                    // Each record goes as its own one-row table, so a rejected record does not
                    // undo the ones already stored.
                    sender.Send(AuditBulkConvertUtils.ToDataTable(new System.Collections.Generic.List<AuditMessage> { auditMessage }));
                }
                catch (FaultException<NortaVio.DSS.Common.Service.DssFault> exc) when (exc.Detail.Message == "unique_constraint_violation")
                {
                    // Only a DssFault whose detail message is exactly unique_constraint_violation
                    // lands here; any other fault propagates and the remaining records are not
                    // sent.
                    WriteWarning("Сообщение с уникальным идентификатором [" + auditMessage.UniqueId + "] уже присутствует в БД. Сообщение игнорируется.");
                }
            }
        }

        /// <summary>
        /// Получение плагина отправщика
        /// </summary>
        /// <param name="factory">Фабрика POCO типов для хранения в БД</param>
        /// <returns>Плагин отправщик</returns>
        protected IDSSPlugin GetSender(NotificationManagerFactory factory)
        {
            // Takes the first plugin description of plugin type Audit and instantiates it
            // directly, without going through a notifier description.
            var senderPluginDescription =
                 factory.PluginDescriptions
                        .FirstOrDefault(x => x.TypeDescription.Type == PluginTypeEnum.Audit);

            if (senderPluginDescription == null)
                throw new InvalidOperationException(string.Format("Плагин типа [{0}] не зарегистрирован.", PluginTypeEnum.Audit));

            return factory.CreatePluginFromDescription(senderPluginDescription);
        }

        /// <summary>
        /// Получение сообщений из файла
        /// </summary>
        /// <returns></returns>
        protected System.Collections.Generic.List<AuditMessage> ProcessFile()
        {
            // The format is one complete JSON object per line, so JSON spread over several lines
            // cannot be read.
            using(var file = new StreamReader(FilePath))
            {
                var messages = new System.Collections.Generic.List<AuditMessage>();
                string line;
                while ((line = file.ReadLine()) != null)
                {

                    var message = JsonConvert.DeserializeObject<AuditMessage>(line);
                    messages.Add(message);
                }
                file.Close();
                return messages;
            }
        }
    }
}
