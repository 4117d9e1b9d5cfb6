namespace NortaVio.DSS.Common.Notification.Notify.Notifiers
{
    using System.Collections.Generic;

    using NortaVio.DSS.Common.Notification.Audit;
    using NortaVio.DSS.Common.Notification.Enums;
    using NortaVio.DSS.Common.Notification.Managers;
    using NortaVio.DSS.Common.Notification.Notify.Messages;
    using NortaVio.DSS.Common.Plugins;

    /// <summary>
    /// Модуль аудита.
    /// </summary>
    public class AuditNotifier : NotifierBase
    {
        #region Fields

        /// <summary>
        /// Список транспортных плагинов.
        /// </summary>
        private readonly List<IAuditPlugin> transferPluginList;

        /// <summary>
        /// Блокировка плагинов потока 0, общих для рабочего потока 0 и Dispose.
        /// </summary>
        private readonly object threadZeroLock = new object();
        #endregion

        #region Properties

        /// <summary>
        /// Резервный канал для сохранения сообщений, не отправившихся в БД.
        /// </summary>
        public MessageProcessor Processor { get; set; }
        #endregion  

        #region Constructor
        /// <summary>
        /// Конструктор. Формирует очередь и обработчик сообщений модуля оповещения аудита.
        /// </summary>
        /// <param name="settings">Настройки модуля оповещения.</param>
        /// <param name="transferPluginList">Список основных транспортных плагинов.</param>        
        /// <exception cref="DSSNotificationException">Данное исключение возникает, когда transferPluginList или formatterPluginList содержат плагины неверного типа.</exception>
        /// <param name="formatterPluginList">Список плагинов форматирования.</param>
        public AuditNotifier(IReadOnlyDictionary<string, string> settings, IEnumerable<IDSSPlugin> transferPluginList, IEnumerable<IDSSPlugin> formatterPluginList)
        {
            // Создать список транспортных плагинов
            this.transferPluginList = new List<IAuditPlugin>();
            // Для каждого плагина из списка транспортных плагинов
            foreach (var plugin in transferPluginList)
            {
                // Если плагин не является экземпляром типа IAuditPlugin
                if (!(plugin is IAuditPlugin disqueryPlugin))
                {
                    // The first plugin of the wrong type aborts construction, so a notifier is
                    // never built with a partial transport list.
                    throw new DSSNotificationException(
                        $"Переданный транспортный плагин ({plugin.GetType().Name}) не соответствует типу модуля оповещения ({DestinationTypeEnum.Audit})");
                }

                // Добавить плагин в список транспортных плагинов
                this.transferPluginList.Add(disqueryPlugin);
            }

            // Создать пустой список плагинов форматирования FormatterPluginList
            this.FormatterPluginList = new List<IMessageFormatter>();
            // Для каждого плагина из списка formatterPluginList
            foreach (var plugin in formatterPluginList)
            {
                // Если плагин не реализует IMessageFormatter
                if (!(plugin is IMessageFormatter formatter))
                {
                    // Formatters are indexed by thread id in SendMessages, so this list must hold
                    // at least ThreadCount entries.
                    throw new DSSNotificationException("Переданный плагин форматирования (" + plugin.GetType().Name + ") не реализует интерфейс IMessageFormatter");
                }

                // Добавить форматтер в список FormatterPluginList
                this.FormatterPluginList.Add(formatter);
            }

            // Инициализировать модуль оповещения настройками
            this.Initialize(settings);

            // Получить резервный канал по настройкам
            this.Processor = MessageProcessorFactory.GetProcessor(settings);
            // Назначить обработчик отказа передачи сообщения
            this.DeadLetterCallback = this.ProcessFaultedMessage;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Возвращает тип модуля оповещения Аудит.
        /// </summary>
        /// <returns>Возвращает Тип модуля оповещения.</returns>
        public override DestinationTypeEnum GetDestinationType()
        {
            // Used in the overflow and settings error messages, so it must not depend on state set
            // later in the constructor.
            return DestinationTypeEnum.Audit;
        }

        /// <summary>
        /// Определяет поведение при отказе передачи сообщения.
        /// </summary>
        /// <param name="message">Неотправленное сообщение DSS.</param>
        public void ProcessFaultedMessage(DSSTargetedMessage message)
        {
            // Logs the failure first, so the address is recorded even if writing to the reserve
            // channel then fails.
            this.EventLog.HandleError(NotificationActionsEnum.SendMessage, "Не удалось отправить сообщение по адресу " + message.Address.SendTo);

            // A reserve-channel failure is only logged, so a dead letter never throws back into
            // the worker thread.
            try
            {
                // Записать сообщение в резервный канал.
                this.Processor.ProcessFaultedMessage(message);
            }
            catch (System.Exception ex)
            {
                this.EventLog.HandleError(NotificationActionsEnum.SendMessage, "Произошла ошибка при записи сообщения аудита в резервный канал.", ex);
            }
        }
        #endregion

        #region Override methods

        /// <summary>
        /// Формирует и отправляет сообщения пачками.
        /// </summary>
        /// <param name="messages">Пачка сообщений.</param>
        /// <param name="threadId">Идентификатор потока.</param>
        protected override void SendMessages(List<DSSTargetedMessage> messages, int threadId)
        {
            // Holds the event type of the last message reached, so the error text names the
            // message being handled when the failure happened.
            var eventType = EventTypeEnum.Unknown;
            // Plugins of thread 0 are also used by the drain in Dispose, so their use is serialized.
            lock (threadId == 0 ? this.threadZeroLock : new object())
            try
            {
                // Создать новый список сообщений аудита.
                var auditMessages = new List<AuditMessage>();

                // Для каждого сообщения в пачке сообщений
                foreach (var message in messages)
                {
                    // Set before formatting so that a later failure reports this message's event
                    // type, not the previous one.
                    eventType = message.EventType;
                    // Создать новый объект AuditMessage на основе сообщения.
                    var auditMessage = new AuditMessage(message);
                    // A formatting failure drops only this message; the rest of the batch is still
                    // sent.
                    try
                    {
                        // Сформировать текст сообщения плагином форматирования.
                        auditMessage.Text = this.FormatterPluginList[threadId].Format(message);
                    }
                    catch (System.Exception ex)
                    {
                        this.EventLog.HandleError(NotificationActionsEnum.SendMessage, "Ошибка при форматировании сообщения", ex);
                        // A message skipped here is logged but never reaches the reserve channel,
                        // unlike a failed send.
                        continue;
                    }

                    // Добавить сообщение в список сообщений аудита
                    auditMessages.Add(auditMessage);
                }

                // Отправить пачку сообщений транспортным плагином.
                transferPluginList[threadId].Send(AuditBulkConvertUtils.ToDataTable(auditMessages));
            }
            catch (System.Exception ex)
            {
                // A failed send is not retried by TTL; the whole batch goes to the reserve channel
                // instead.
                this.EventLog.HandleError(NotificationActionsEnum.SendMessage, $"Произошла ошибка при создании сообщения аудита для события {eventType}.", ex);

                // The whole batch is written, including messages that failed to format and were
                // skipped above.
                try
                {
                    // Записать пачку сообщений в резервный канал.
                    this.Processor.ProcessFaultedMessage(messages);
                }
                catch (System.Exception e)
                {
                    // The reserve channel failed as well, so after this log entry the batch is
                    // lost.
                    this.EventLog.HandleError(
                        NotificationActionsEnum.SendMessage,
                        $"Произошла ошибка при записи сообщения аудита для события {eventType} в резервный канал.",
                        e);
                }
            }
        }

        /// <summary>
        /// Добавляет сообщение в очередь сообщений.
        /// </summary>
        /// <param name="message">Сообщение.</param>
        /// <param name="isCritical">Всегда false.</param>
        public override void Notify(DSSTargetedMessage message, bool isCritical = false)
        {
            // Unlike the base class, an overflowing queue sends the message to the reserve channel
            // rather than only logging it.
            try
            {
                this.MessageQueue.Add(message);
            }
            catch (System.Exception)
            {
                // The original exception is replaced, so the log shows only an overflow even if
                // adding failed for another reason, such as after CompleteAdding.
                var exception = new DSSNotificationQueueOverflowException(this.GetDestinationType().ToString());
                this.EventLog.HandleError(NotificationActionsEnum.SendMessage, "Ошибка при постановке сообщения в очередь", exception);

                // Записать сообщение в резервный канал.
                try
                {
                    this.Processor.ProcessFaultedMessage(message);
                }
                catch (System.Exception ex)
                {
                    this.EventLog.HandleError(NotificationActionsEnum.SendMessage, "Произошла ошибка при записи сообщения аудита в резервный канал.", ex);
                }
            }
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Отправляет оставшиеся в очереди сообщения и освобождает ресурсы.
        /// </summary>
        /// <param name="disposing">Освободить ресурсы только если disposing равно true.</param>
        protected override void Dispose(bool disposing)
        {
            // Worker threads are still running at this point, so they and this drain loop both
            // take from the queue until the token is cancelled below.
            if (disposing)
            {
                // Запретить добавление новых сообщений в очередь.
                this.MessageQueue.CompleteAdding();
                // Counts messages in the current batch; a new batch begins at 1 because the
                // message that overflowed the old batch opens it.
                var counter = 0;
                var messages = new List<DSSTargetedMessage>();

                // Отправить оставшиеся сообщения пачками по MessageWindow.
                while (this.MessageQueue.TryTake(out var message))
                {
                    // With MessageWindow 50 and 120 messages left, this sends batches of 50, 50
                    // and 20.
                    if (counter < MessageWindow)
                    {
                        messages.Add(message);
                        counter++;
                    }
                    else
                    {
                        // Thread id 0 is used, so the first formatter and transport plugin must
                        // exist.
                        SendMessages(messages,0);
                        messages.Clear();
                        messages.Add(message);
                        counter = 1;
                    }
                }

                // Sends the final partial batch; with an empty queue this sends an empty batch.
                SendMessages(messages, 0);

                // Cancelled only after draining, so workers can still pick up messages while the
                // drain runs.
                this.TokenSource?.Cancel();
                // Disposed last, because the drain above can still write failed batches to the
                // reserve channel.
                this.Processor.Dispose();
            }
        }
        #endregion
    }
}
