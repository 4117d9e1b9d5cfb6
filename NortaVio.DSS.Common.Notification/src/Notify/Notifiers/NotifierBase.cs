namespace NortaVio.DSS.Common.Notification.Notify.Notifiers
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using NortaVio.DSS.Common.Notification.Audit;
    using NortaVio.DSS.Common.Notification.Enums;
    using NortaVio.DSS.Common.Notification.Notify.Messages;
    using NortaVio.DSS.Common.Notification.Properties;
    using NortaVio.DSS.Common.Plugins;
    using NortaVio.DSS.Common.Utils;

    /// <summary>
    /// Базовый класс для модуля оповещения.
    /// </summary>
    public abstract class NotifierBase : INotifier, IDisposable
	{
        #region Properties

        /// <summary>
        /// Время жизни.
        /// </summary>
        public int TTL { get; protected set; }

        /// <summary>
        /// Возвращает значение, обозначающее, включен ли модуль оповещения (true) или нет (false).
        /// </summary>
        public bool Enabled { get; protected set; }

        /// <summary>
        /// Обработчик отказа передачи сообщения.
        /// </summary>
		public DeadLetterQueueCallBack DeadLetterCallback { get; set; }

        /// <summary>
        /// Объект для записи сообщений в журнал трассировки.
        /// </summary>
        public INotificationTraceLog  TraceLog { get; set; }

        /// <summary>
        /// Объект для записи сообщений в журнал событий.
        /// </summary>
        public INotificationEventLog  EventLog { get; set; }

        /// <summary>
        /// Возвращает кол-во сообщений в очереди.
        /// </summary>
		protected int Count => this.MessageQueue.Count;

        /// <summary>
        /// Токен для отмены событий.
        /// </summary>
        protected CancellationTokenSource TokenSource { get; set; }

        /// <summary>
        /// Возвращает/устанавливает FIFO-очередь <see cref="MessageQueue" />.
        /// </summary>
		protected MessageQueue MessageQueue { get; set; }

        /// <summary>
        /// Возвращает/устанавливает список плагинов форматирования <see cref="IMessageFormatter" />.
        /// </summary>
				protected List<IMessageFormatter> FormatterPluginList { get; set; }

        /// <summary>
        /// Возвращает/устанавливает интервал времени в мс для проверки новых сообщений.
        /// </summary>
		protected int TimerInterval { get; set; }

        /// <summary>
        /// Возвращает/устанавливает кол-во отсылаемых в пакете сообщений.
        /// </summary>
		protected int MessageWindow { get; set; }

        /// <summary>
        /// Возвращает/устанавливает кол-во внутренних потоков модуля оповещения.
        /// </summary>
		protected int ThreadCount { get; set; }

        /// <summary>
        /// Возвращает максимальный размер очереди <see cref="MessageQueue" />.
        /// </summary>
		protected int MaxQueueSize => this.MessageQueue.MaxQueueSize;
        
        /// <summary>
        /// Возвращает список фиксированных адресов.
        /// </summary>
        public IReadOnlyList<string> FixedDestiantions { get; private set; }
        #endregion

        #region Public methods

		/// <summary>
		/// Возвращает тип модуля оповещения.
		/// </summary>
		/// <returns>Тип модуля оповещения.</returns>
        public abstract DestinationTypeEnum GetDestinationType();

        /// <summary>
        /// Добавляет сообщение в очередь сообщений для рассылки.
        /// </summary>
        /// <param name="message">Сообщение.</param>
        /// <param name="isCritical">Всегда false.</param>
		public virtual void Notify(DSSTargetedMessage message, bool isCritical = false)
		{
			// Unlike the audit notifier, an overflowing message is only logged and then dropped.
			try
			{
				MessageQueue.Add(message);
			}
			catch (Exception)
			{
				// The original exception is discarded; an add after CompleteAdding is also
				// reported as an overflow.
				var ex = new DSSNotificationQueueOverflowException(GetDestinationType().ToString());

                // EventLog must be set before the first Notify, or this call throws out of Notify.
                EventLog.HandleError(NotificationActionsEnum.SendMessage, 
                    "Ошибка при постановке сообщения в очередь", ex);
			}
		}
		#endregion

		#region Protected methods

        /// <summary>
        /// Initializes notification module.
        /// </summary>
        /// <param name="settings">The notification module settings.</param>
        protected void Initialize(IReadOnlyDictionary<string, string> settings)
		{
			// Максимальный размер очереди сообщений.
			int maxQueueSize;
			// Each numeric setting uses its default when the key is missing and throws when the
			// value is present but not an integer. Ranges are not checked.
			if (settings.TryGetValue("MaxQueueSize", out var settingValue))
			{
				// A value of zero or less gets no check of its own here.
				if (!int.TryParse(settingValue, out maxQueueSize))
				{
					throw new DSSNotificationException(string.Format(
                        Resources.ErrMsgInvalidNotifierSettingsParam,
						"MaxQueueSize", GetDestinationType(), settingValue));
		        }
			}
			else
			{
				// When absent, the queue holds 10000 messages before Add starts failing.
				maxQueueSize = 10000;
			}

            // Интервал проверки новых сообщений в очереди.
            int timerInterval;
      // Also used as the TryTake timeout, so with the default of 500 an idle worker polls twice a
      // second.
      if (settings.TryGetValue("TimerInterval", out settingValue)) {
                if (!int.TryParse(settingValue, out timerInterval)) {
                    throw new DSSNotificationException(string.Format(
                        Resources.ErrMsgInvalidNotifierSettingsParam,
                        "TimerInterval", GetDestinationType(), settingValue));
                }
			}
			else
			{
			    timerInterval = 500;
			}

            // Кол-во отсылаемых в пакете сообщений.
            int messageWindow;
      // GetMessages counts down to zero, so zero or a negative value never reaches zero and gives
      // batches limited only by the queue.
      if (settings.TryGetValue("MessageWindow", out settingValue)) {
                if (!int.TryParse(settingValue, out messageWindow)) {
                    throw new DSSNotificationException(string.Format(
                        Resources.ErrMsgInvalidNotifierSettingsParam,
                        "MessageWindow", GetDestinationType(), settingValue));
                }
			}
			else
			{
			    // When absent, batches hold up to 50 messages.
			    messageWindow = 50;
			}

            // Kол-во потоков для обработки очереди. Максимальное значение не ограничено.
            int threadCount;
            // One worker task starts per thread id, and each id indexes both plugin lists, so both
            // lists must hold ThreadCount entries.
            if (settings.TryGetValue("ThreadCount", out settingValue))
			{
				if (!int.TryParse(settingValue, out threadCount))
				{
					throw new DSSNotificationException(string.Format(
                        Resources.ErrMsgInvalidNotifierSettingsParam,
						"ThreadCount", GetDestinationType(), settingValue));
				}
			}
			else
			{
			    threadCount = 1;
			}

            // Время жизни сообщения.
            int ttl;
            // Senders decrement each message's TTL on failure; this notifier-level value is only
            // stored here.
            if (settings.TryGetValue("TTL", out settingValue))
			{
				if (!int.TryParse(settingValue, out ttl))
				{
					throw new DSSNotificationException(string.Format(
                        Resources.ErrMsgInvalidNotifierSettingsParam,
						"TTL", GetDestinationType(), settingValue));
				}
			}
			else
			{
			    ttl = 3;
			}

            // Включен ли модуль оповещения.
            bool enabled = true;
            // A missing key leaves enabled as true, while an unparseable value throws.
            if (settings.TryGetValue("Enabled", out settingValue) &&
                !bool.TryParse(settingValue, out enabled))
            {
                throw new DSSNotificationException(string.Format(
                    Resources.ErrMsgInvalidNotifierSettingsParam,
                    "Enabled", GetDestinationType(), settingValue));
            }

            // Определить фиксированные адреса.
            if (settings.TryGetValue("FixedDestination", out settingValue) &&
                !string.IsNullOrEmpty(settingValue))
            {
                var addresses = settingValue.Split(',');
                // Split always returns at least one element, so this check always passes.
                if (addresses.Length > 0)
                {
                    this.FixedDestiantions = new List<string>(addresses)
                        .AsReadOnly();
                }
            }

            // Assigned only after every value has parsed, so a bad setting throws before any state
            // changes.
            TimerInterval = timerInterval;
			MessageWindow = messageWindow;
			ThreadCount = threadCount;
			TTL = ttl;
            Enabled = enabled;
            // Создать очередь сообщений с заданным максимальным размером.
            MessageQueue = new MessageQueue(maxQueueSize, TimerInterval);

            // A disabled notifier starts no workers and has no token source, but its queue still
            // accepts messages until it is full.
            if(Enabled)
            {
                // The token source is created only when workers start, which is why Dispose uses
                // ?. on it.
                TokenSource = new CancellationTokenSource();
                var ctsToken = TokenSource.Token;

                // Запустить потоки обработки очереди.
                for (int i = 0; i < ThreadCount; ++i)
                {
                    // Copied into a local so each task keeps its own index instead of a captured
                    // loop variable.
                    int threadId = i;
                    // Runs ProcessQueue in a loop until cancellation; passing the token also stops
                    // a task that has not yet started.
                    Task.Factory.StartNew(() =>
                    {
                        // The task is never observed, so an exception from SendMessages ends this
                        // worker without being reported.
                        ProcessQueue(threadId, ctsToken);
                    }, ctsToken);
                }
            }

            // Назначить обработчик отказа передачи сообщения.
            DeadLetterCallback = this.DeadLetterCallbackMethod;
        }

        /// <summary>
        /// Обрабатывает сообщение, которое не удалось отправить.
        /// </summary>
        /// <param name="message">Неотправленное сообщение.</param>
        protected void DeadLetterCallbackMethod(DSSTargetedMessage message)
        {
            // Only logs the failure; the message is not kept anywhere.
            this.EventLog.HandleError(NotificationActionsEnum.SendMessage, "Не удалось отправить сообщение по адресу " + message.Address.SendTo);
        }
		
        /// <summary>
        /// Обрабатывает очередь сообщений до отмены.
        /// </summary>
        /// <param name="threadId">Идентификатор потока.</param>
        /// <param name="token">Токен для отмены очереди.</param>
		protected void ProcessQueue(int threadId, CancellationToken token)
		{
            // The loop does not exit when the queue is completed, only when the token is
            // cancelled, because TryTake just times out repeatedly.
            while (true)
            {
                // Если token.IsCancellationRequested == true, то выйти из цикла.
                if (token.IsCancellationRequested)
                {
                    break;
                }

                // Blocks for up to the queue timeout for each empty take, so cancellation is
                // noticed within about one timeout.
                var messages = this.GetMessages(token);
                // Если messages.Count > 0, выполнить метод SendMessages(messages,threadId).
                if (messages.Count > 0)
                {
                    this.SendMessages(messages,threadId);
                }
            }
        }

        /// <summary>
        /// Возвращает пачку сообщений для отправки, не более <see cref="MessageWindow" />.
        /// </summary>
        /// <param name="token">Токен отмены.</param>
        /// <returns>Список сообщений для одной передачи.</returns>
        protected List<DSSTargetedMessage> GetMessages(CancellationToken token)
		{
            var messages = new List<DSSTargetedMessage>();
            // Stops after MessageWindow messages; zero gives no batch at all and a negative value
            // never reaches zero.
            for (var count = MessageWindow; count != 0; count--)
            {
                // Если token.IsCancellationRequested, выйти из процесса.
                if (token.IsCancellationRequested)
                {
                    // Messages already taken are returned rather than lost, so the caller still
                    // sends them.
                    return messages;
                }

                // Returns early on the first timeout, so a batch can be smaller than
                // MessageWindow.
                if (!this.MessageQueue.TryTake(out var msg))
                {
                    return messages;
                }

                // Добавить msg в список сообщений.
                messages.Add(msg);
            }

            return messages;
        }

        /// <summary>
        /// Формирует и отправляет сообщения.
        /// </summary>
        /// <param name="messages">Список сообщений.</param>
        /// <param name="threadId">Идентификатор потока.</param>
        protected abstract void SendMessages(List<DSSTargetedMessage> messages, int threadId);
        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Освобождает ресурсы, выделенные для задачи.
        /// </summary>
        /// <param name="disposing">
        /// true - освободить управляемые ресурсы.
        /// </param>
        protected virtual void Dispose(bool disposing)
		{
            // Workers are cancelled before adding is closed, so messages still in the queue are
            // not sent by the base class.
            if (disposing)
			{
                TokenSource?.Cancel();
                MessageQueue.CompleteAdding();
            }
		}

        /// <summary>
        /// Освобождает ресурсы, вызывая метод Dispose(bool).
        /// </summary>
        public void Dispose()
        {
            // Standard dispose pattern: managed cleanup happens in Dispose(true).
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
		#endregion
	}
}
