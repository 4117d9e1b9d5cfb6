namespace NortaVio.DSS.Common.Notification.Notify.Notifiers
{
    using System;
    using System.Collections.Generic;

    using NortaVio.DSS.Common.Notification.Enums;
    using NortaVio.DSS.Common.Notification.Properties;
    using NortaVio.DSS.Common.Notification.Notify.Messages;
    using NortaVio.DSS.Common.Plugins;

    /// <summary>
    /// Реализует логику отправки SMS-сообщений.
    /// </summary>
    public class SMSNotifier : NotifierBase
    {
        #region Fields

        /// <summary>
        /// Список плагинов для передачи сообщений.
        /// </summary>
        private List<ISmsPlugin> transferPluginList;
        #endregion

        #region Constructor
        /// <summary>
        /// Создает экземпляр класса <see cref="SMSNotifier" />.
        /// </summary>
        /// <param name="settings">Параметры плагина.</param>
        /// <param name="transferPluginList">Список плагинов для передачи сообщения.</param>
        /// <param name="formatterPluginList">Список плагинов для форматирования.</param>
        public SMSNotifier(IReadOnlyDictionary<string, string> settings, List<IDSSPlugin> transferPluginList, List<IDSSPlugin> formatterPluginList)
		{
		    // Transport plugins are indexed by thread id in SendMessages, so there must be at
		    // least ThreadCount of them.
		    this.transferPluginList = new List<ISmsPlugin>();
        // Для каждого плагина из списка transferPluginList
        foreach (var plugin in transferPluginList)
        {
            // Если plugin нельзя привести к типу ISmsPlugin
            if (!(plugin is ISmsPlugin smsPlugin))
            {
                // Construction stops at the first plugin of the wrong type.
                throw new DSSNotificationException(string.Format("Переданный транспортный плагин ({0}) не соответствует типу модуля оповещения ({1})", plugin.GetType().Name, DestinationTypeEnum.SMS));
        }

            // Добавить plugin в список transferPluginList
            this.transferPluginList.Add(smsPlugin);
      }

      // Formatters are indexed by thread id as well.
      this.FormatterPluginList = new List<IMessageFormatter>();
      // Для каждого плагина из списка formatterPluginList
      foreach (var plugin in formatterPluginList) { 
            if (!(plugin is IMessageFormatter formatterPlugin))
            {
                throw new DSSNotificationException("Переданный плагин форматирования не реализует интерфейс IMessageFormatter");
            }

            this.FormatterPluginList.Add(formatterPlugin);
      }

          // Called last because it starts the workers, which need both plugin lists in place.
          this.Initialize(settings);
        }
        #endregion

        #region Override methods

        /// <summary>
        /// Возвращает тип обработчика SMS.
        /// </summary>
        /// <returns>Возвращает тип обработчика SMS.</returns>
        public override DestinationTypeEnum GetDestinationType()
        {
            return DestinationTypeEnum.SMS;
        }

        /// <summary>
        /// Форматирует и отправляет сообщения.
        /// При ошибке отправки сообщение возвращается в очередь, пока не истечет его TTL, затем передается обработчику DeadLetterCallback.
        /// </summary>
        /// <param name="messages">Список сообщений.</param>
        /// <param name="threadId">Идентификатор потока.</param>
        protected override void SendMessages(List<DSSTargetedMessage> messages, int threadId)
        {
            // Each message is handled on its own, so one failure does not stop the rest of the
            // batch.
            foreach (var message in messages)
            {
                var formatedMessage = string.Empty;
                try
                {
                    // TraceLog must be set, or this throws and the message is counted as a
                    // formatting error.
                    TraceLog.SendMessageStartTrace(message);
                    formatedMessage = FormatterPluginList[threadId].Format(message);
                    TraceLog.FormatedMessageTrace(formatedMessage);
                }
                catch (Exception ex)
                {
                    EventLog.HandleError(NotificationActionsEnum.SendMessage,
                        "Ошибка при форматировании сообщения", ex);
                    // A formatting failure drops the message without a retry or a dead letter.
                    continue;
                }

                try
                {
                    // An empty formatted text is skipped without an error and without a retry.
                    if (!string.IsNullOrEmpty(formatedMessage))
                    {
                        transferPluginList[threadId].SendSms(formatedMessage, message.Address.SendTo);
                    }
                }
                catch (Exception ex)
                {
                    EventLog.HandleError(NotificationActionsEnum.SendMessage,
                        $"Произошла ошибка при отправке сообщения по адресу {message.Address.SendTo}", ex);
                    // Pre-decrement: a message with TTL 3 is sent at most three times. A message
                    // starting at 0 becomes -1 and is requeued on every failure.
                    if (--message.TTL != 0)
                    {
                        // Requeued from the worker thread; if the queue is full the message is
                        // only logged and lost.
                        this.Notify(message,false);
                    }
                    else
                    {
                        // DeadLetterCallback must be set, which Initialize does.
                        DeadLetterCallback.Invoke(message);
                    }
				}
			}
		}
		#endregion
	}
}
