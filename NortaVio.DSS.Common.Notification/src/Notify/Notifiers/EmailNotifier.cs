/*
 * Sends formatted email messages taken from the base class queue. The constructor accepts only
 * plugins that are IEmailPlugin for transport and IMessageFormatter for formatting; any other type
 * throws. It then calls the base Initialize, which starts the worker tasks. Each worker passes its
 * thread id to SendMessages, which uses that id to pick a plugin from both lists, so each list is
 * expected to hold one plugin per configured thread. A message whose send fails is put back in the
 * queue until its TTL runs out, and is then handed to DeadLetterCallback.
 */
namespace NortaVio.DSS.Common.Notification.Notify.Notifiers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using NortaVio.DSS.Common.Notification.Enums;
    using NortaVio.DSS.Common.Notification.Properties;
    using NortaVio.DSS.Common.Notification.Notify.Messages;
    using NortaVio.DSS.Common.Plugins;

    /// <summary>
    /// Реализует логику отправки Email-сообщений.
    /// </summary>
    public class EmailNotifier : NotifierBase
    {
        #region Fields

        /// <summary>
        /// Список плагинов для передачи сообщений.
        /// </summary>
        private List<IEmailPlugin> transferPluginList;
        #endregion

        #region Constructor
        /// <summary>
        /// Создает экземпляр класса <see cref="EmailNotifier" />.
        /// </summary>
        /// <param name="settings">Параметры плагина.</param>
        /// <param name="transferPluginList">Список плагинов для передачи сообщения.</param>
        /// <param name="formatterPluginList">Список плагинов форматирования.</param>
        public EmailNotifier(IReadOnlyDictionary<string, string> settings, List<IDSSPlugin> transferPluginList, List<IDSSPlugin> formatterPluginList)
		{
            // Создать список транспортных плагинов.
            this.transferPluginList = new List<IEmailPlugin>();
            // Для каждого плагина из списка transferPluginList.
            foreach (var plugin in transferPluginList)
            {
                if (!(plugin is IEmailPlugin emailPlugin))
                {
                    throw new DSSNotificationException(string.Format
                    ("Переданный транспортный плагин ({0}) не соответствует типу модуля оповещения ({1})", plugin.GetType().Name, DestinationTypeEnum.Email));
                }

                this.transferPluginList.Add(emailPlugin);
            }

            // Создать список плагинов форматирования.
            this.FormatterPluginList = new List<IMessageFormatter>();
            foreach (var plugin in formatterPluginList) {
                if(!(plugin is IMessageFormatter formatterPlugin))
                {
                    throw new DSSNotificationException("Переданный плагин форматирования не реализует интерфейс IMessageFormatter");
                }

                this.FormatterPluginList.Add(formatterPlugin);
            }

            // This must run after both plugin lists are filled, because Initialize starts worker
            // tasks that can call SendMessages, and so read these lists, straight away.
            this.Initialize(settings);
        }
        #endregion

        #region Override methods

        /// <summary>
        /// Возвращает тип обработчика Email.
        /// </summary>
        /// <returns>Тип обработчика Email.</returns>
        public override DestinationTypeEnum GetDestinationType()
        {
            return DestinationTypeEnum.Email;
        }

        /// <summary>
        /// Форматирует и отправляет сообщения, с вложениями, если они заданы параметром "Attachments".
        /// При ошибке отправки сообщение возвращается в очередь, пока не истечет его TTL, затем передается обработчику DeadLetterCallback.
        /// </summary>
        /// <param name="messages">Список сообщений.</param>
        /// <param name="threadId">Идентификатор потока.</param>
        protected override void SendMessages(List<DSSTargetedMessage> messages, int threadId)
        {
            foreach (var message in messages)
            {
                var formatedMessage = string.Empty;
                try
                {
                    this.TraceLog.SendMessageStartTrace(message);
                    // A formatting failure skips the message for good: it is not requeued and its
                    // TTL is left unchanged.
                    formatedMessage = this.FormatterPluginList[threadId].Format(message);
                    this.TraceLog.FormatedMessageTrace(formatedMessage);
                }
                catch (Exception ex)
                {
                    this.EventLog.HandleError(NotificationActionsEnum.SendMessage, 
                        "Ошибка при форматировании сообщения", ex);

                    continue;
                }

                try
                {
                    // An empty or null formatted text means nothing is sent, and the message is
                    // neither retried nor passed to the dead-letter handler.
                    if(!string.IsNullOrEmpty(formatedMessage)){
                        if (message.Parameters.Keys.Contains("Attachments"))
                        {
                            if (!message.Parameters.TryGetValue("Attachments", out var attachmentsValue))
                            {
                                this.EventLog.HandleError(NotificationActionsEnum.SendMessage, "Ошибка при сообщения");
                            }

                            // If the parameter holds any other type, the cast throws, and the
                            // catch below treats it like a failed send.
                            var attachments = (List<AttachmentDescription>)attachmentsValue;
                            this.transferPluginList[threadId].SendEmailWithAttachment(message.Address.SendTo, formatedMessage, attachments, null);
                        }
                        else
                        {
                            this.transferPluginList[threadId].SendEmail(message.Address.SendTo, formatedMessage, null);
                        }
                    }
                }
                catch (Exception innerEx)
                {
                    this.EventLog.HandleError(NotificationActionsEnum.SendMessage, $"Произошла ошибка при отправке сообщения по адресу {message.Address}", innerEx);

                    // The postfix decrement compares the old value. For example, a message with
                    // TTL 2 is requeued after failures at TTL 2 and 1 and goes to the dead-letter
                    // handler on the third failure, when TTL is 0. A message whose TTL was never
                    // set (0) goes there on its first failure.
                    if (message.TTL-- != 0)
                    {
                        // The base Notify puts the message back in the queue. If the queue is
                        // full, it only logs an overflow, so the message is dropped.
                        this.Notify(message,false);
                    }
                    else
                    {
              // Initialize sets this to DeadLetterCallbackMethod, which logs the address. The
              // public setter can replace it.
              DeadLetterCallback.Invoke(message);
                    }
                }
            }
        }
        #endregion
    }
}
