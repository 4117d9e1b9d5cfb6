/*
 * Sends targeted messages to the notification service through transport plugins, one per worker
 * thread. The constructor checks that every supplied plugin implements INotificationPlugin and
 * keeps them in input order, and SendMessages uses the thread id as an index into that list.
 * Failed sends are logged and handed to the dead letter callback unless the message is already
 * marked dead.
 */
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Notify.Messages;
using NortaVio.DSS.Common.Plugins;
using System;
using System.Collections.Generic;

namespace NortaVio.DSS.Common.Notification.Notify.Notifiers
{
    /// <summary>
    /// Notification Service Notifier
    /// </summary>
    public class NotificationServiceNotifier : NotifierBase
    {
        private readonly List<INotificationPlugin> transferPluginList;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="settings">параметры подключения</param>
        /// <param name="transferPluginList">список транспортных плагинов</param>
        public NotificationServiceNotifier(IReadOnlyDictionary<string, string> settings, IEnumerable<IDSSPlugin> transferPluginList)
        {
            // List order follows the enumeration order of the input, which matters because
            // threadId later picks a plugin by position.
            this.transferPluginList = new List<INotificationPlugin>();

            foreach (IDSSPlugin ti in transferPluginList)
            {
                var trPlugin = ti as INotificationPlugin;

                // A plugin of any other type aborts construction, so Initialize is not reached
                // with a partial list.
                if (trPlugin == null)
                {
                    throw new DSSNotificationException(
                        string.Format("Переданный транспортный плагин ({0}) не соответствует типу модуля оповещения ({1})", ti.GetType().Name, DestinationTypeEnum.NotificationService));
                }

                this.transferPluginList.Add(trPlugin);
            }

            Initialize(settings);
        }

        /// <summary>
        /// Возвращает тип текущего получателя оповещений
        /// </summary>
        public override DestinationTypeEnum GetDestinationType()
        {
            return DestinationTypeEnum.NotificationService;
        }

        /// <summary>
        /// Обработка полученных сообщений с целью передачи в Сервис Нотификации
        /// </summary>
        protected override void SendMessages(List<DSSTargetedMessage> messages, int threadId)
        {
            foreach (DSSTargetedMessage targetedMessage in messages)
            {
                TraceLog.SendMessageStartTrace(targetedMessage);

                try
                {
                    if (targetedMessage != null)
                    {
                        // The threadId must be a valid index; for example, threadId 2 uses the
                        // third plugin. A null message is skipped without any send.
                        transferPluginList[threadId].SendNotification(targetedMessage.EventType, (IDictionary<string, object>)targetedMessage.Parameters);
                    }
                }
                catch (Exception e)
                {
                    // An error from this message's send is caught here, so it does not stop the
                    // earlier sends that already went out.
                    EventLog.HandleError(NotificationActionsEnum.SendMessage, "Произошла ошибка при отправке сообщения в Сервис Нотификации", e);

                    // Сообщение не помечено как deadMessage
                    // Попытка сохранение в Dead Message Collection
                    if (!targetedMessage.IsDeadMessage)
                    {
                        // A message not yet marked dead goes to the callback and the loop moves on
                        // to the next message. A message already marked dead ends the whole batch,
                        // so the messages after it in this call are not sent.
                        DeadLetterCallback(targetedMessage);
                    }
                    else
                    {
                        // Иначе - прерывание цикла
                        break;
                    }
                }
            }
        }
    }
}
