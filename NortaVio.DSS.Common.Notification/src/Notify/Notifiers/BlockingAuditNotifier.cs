namespace NortaVio.DSS.Common.Notification.Notify.Notifiers
{
    using System;
    using System.Collections.Generic;

    using NortaVio.DSS.Common.Notification.Audit;
    using NortaVio.DSS.Common.Notification.Enums;
    using NortaVio.DSS.Common.Notification.Managers;
    using NortaVio.DSS.Common.Notification.Notify.Messages;
    using NortaVio.DSS.Common.Notification.Properties;
    using NortaVio.DSS.Common.Plugins;

    /// <summary>
    /// Реализует логику синхронной (блокирующей) записи сообщений аудита.
    /// </summary>
    public class BlockingAuditNotifier : INotifier, ICloneable
    {
        #region Fields

        /// <summary>
        /// Список транспортных плагинов для передачи сообщений.
        /// </summary>
        private readonly List<IAuditPlugin> transferPluginList;
        #endregion

        #region Properties

        /// <summary>
        /// Возвращает 1.
        /// </summary>
        public int TTL => 1;

        /// <summary>
        /// Возвращает значение, обозначающее, включен ли модуль оповещения.
        /// </summary>
        public bool Enabled { get; protected set; }

        /// <summary>
        /// Объект для записи сообщений в журнал трассировки.
        /// </summary>
        public INotificationTraceLog TraceLog { get; set; }

        /// <summary>
        /// Объект для записи сообщений в журнал событий.
        /// </summary>
        public INotificationEventLog EventLog { get; set; }

        /// <summary>
        /// Возвращает/устанавливает список плагинов форматирования <see cref="IMessageFormatter" />.
        /// </summary>
        protected List<IMessageFormatter> FormatterPluginList { get; set; }

        /// <summary>
        /// Возвращает список фиксированных адресов.
        /// </summary>
        public IReadOnlyList<string> FixedDestiantions { get; private set; }
        #endregion  

        #region Constructor
        /// <summary>
        /// Создает экземпляр класса <see cref="BlockingAuditNotifier" />.
        /// </summary>
        /// <exception cref="DSSNotificationException">Данное исключение возникает, когда transferPluginList или formatterPluginList содержат плагины неверного типа.</exception>
        /// <param name="settings">Параметры модуля оповещения.</param>
        /// <param name="transferPluginList">Список транспортных плагинов.</param>
        /// <param name="formatterPluginList">Список плагинов форматирования.</param>
        public BlockingAuditNotifier(
            IReadOnlyDictionary<string, string> settings,
            IEnumerable<IDSSPlugin> transferPluginList,
            IEnumerable<IDSSPlugin> formatterPluginList)
        {
            // Создать список транспортных плагинов
            this.transferPluginList = new List<IAuditPlugin>();
            // Для каждого плагина из списка транспортных плагинов
            foreach (var plugin in transferPluginList)
            {
                // Если плагин не является экземпляром типа IAuditPlugin
                if (!(plugin is IAuditPlugin auditPlugin))
                {
                    // Construction fails at the first plugin of the wrong type.
                    throw new DSSNotificationException(
                        $"Переданный транспортный плагин ({plugin.GetType().Name}) не соответствует типу модуля оповещения ({DestinationTypeEnum.Audit})");
                }

                // Добавить плагин в список транспортных плагинов.
                this.transferPluginList.Add(auditPlugin);
            }
            
            // Создать список плагинов форматирования
            this.FormatterPluginList = new List<IMessageFormatter>();
            foreach (var plugin in formatterPluginList)
            {
                // Если плагин не реализует IMessageFormatter
                if (!(plugin is IMessageFormatter formatter))
                {
                    // Only the first formatter is ever used, but every one of them is
                    // type-checked.
                    throw new DSSNotificationException(
                        $"Переданный плагин форматирования ({plugin.GetType().Name}) не реализует интерфейс IMessageFormatter");
                }

                // Добавить форматтер в список
                this.FormatterPluginList.Add(formatter);
            }

            // Начальная инициализация
            this.Initialize(settings);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Синхронно отправляет сообщение аудита.
        /// </summary>
        /// <param name="message">Сообщение.</param>
        /// <param name="isCritical">Признак критичности: при ошибке выбрасывается исключение.</param>
        public void Notify(DSSTargetedMessage message, bool isCritical)
        {
            // Stays Unknown if message is null, because EventType is read inside the try.
            var eventType = EventTypeEnum.Unknown;
            try
            {
                List<AuditMessage> auditMessages = new List<AuditMessage>();

                // Read inside the try, so a null message is logged and only rethrown when
                // isCritical is true.
                eventType = message.EventType;

                var auditMessage = new AuditMessage(message);
                try
                {
                    // Always the first formatter, because the send happens on the caller's thread
                    // and there is no worker index.
                    auditMessage.Text = FormatterPluginList[0].Format(message);
                }
                catch (Exception ex)
                {
                    EventLog.HandleError(NotificationActionsEnum.SendMessage, 
                        "Ошибка при форматировании сообщения", ex);
                    // Rethrows to the outer catch, so a formatting error follows the same
                    // isCritical rule as a send error.
                    throw;
                }

                auditMessages.Add(auditMessage);

                // Отправить сообщение транспортным плагином.
                transferPluginList[0].Send(AuditBulkConvertUtils.ToDataTable(auditMessages));
            }
            catch (Exception ex)
            {
                // This runs on every failure, including a rethrown formatting error, which is
                // therefore logged twice.
                EventLog.HandleError(NotificationActionsEnum.SendMessage,
                    $"Произошла ошибка при создании сообщения аудита для события {eventType}.", ex);
                // A non-critical failure is only logged; the message is not retried and has no
                // reserve channel.
                if (isCritical)
                {
                    // Wraps the cause so that callers can catch a single type for a blocking audit
                    // failure.
                    throw new DssAuditException("Не удалось записать сообщение блокирующего аудита", ex);
                }
            }
        }
        #endregion

        #region Override methods

        /// <summary>
        /// Возвращает тип модуля оповещения Аудит.
        /// </summary>
        /// <returns>Возвращает тип модуля оповещения Аудит.</returns>
        public DestinationTypeEnum GetDestinationType()
        {
            return DestinationTypeEnum.Audit;
        }
        #endregion

        #region IDisposable

        /// <summary>
        /// Освобождает ресурсы, выделенные для задачи.
        /// </summary>
        /// <param name="disposing">Обязательно освобождать ресурсы класса.</param>
        protected virtual void Dispose(bool disposing)
        {
        }
        #endregion

        #region ICloneable implementation
        /// <summary>
        /// Создает копию модуля оповещения.
        /// </summary>
        /// <returns>Копия модуля оповещения.</returns>
        public object Clone()
        {
            // Only Enabled is copied; FixedDestination is dropped, and the clone shares the same
            // plugin instances.
            return new BlockingAuditNotifier(
                new Dictionary<string, string> { { "Enabled", this.Enabled.ToString() } }, this.transferPluginList,
                this.FormatterPluginList);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Инициализирует модуль оповещения.
        /// </summary>
        /// <exception cref="DSSNotificationException">Данное исключение возникает, когда параметр «Enabled» имеет неверное значение.</exception>
        /// <param name="settings">Параметры модуля оповещения.</param>
        protected void Initialize(IReadOnlyDictionary<string, string> settings)
        {
            // Установить enabled исходя из настроек settings по ключу "Enabled"
            bool enabled = true;
            // A missing key leaves enabled as true, while a present but unparseable value throws.
            if (settings.TryGetValue("Enabled", out string settingValue) &&
                !bool.TryParse(settingValue, out enabled))
            {
                // GetDestinationType is safe to call here because it depends on no instance state.
                throw new DSSNotificationException(string.Format(
                    Resources.ErrMsgInvalidNotifierSettingsParam,
                    "Enabled",
                    this.GetDestinationType(),
                    settingValue));
            }

            // Получить фиксированные адреса из настроек по ключу "FixedDestination"
            if (settings.TryGetValue("FixedDestination", out settingValue) &&
                !string.IsNullOrEmpty(settingValue))
            {
                // Разбить строку настройки на массив строк по «,»
                string[] addresses = settingValue.Split(',');
                // Split always returns at least one element, so this is always true once the
                // string is non-empty.
                if (addresses.Length > 0)
                {
                    // Entries are not trimmed, so "a, b" gives " b" with a leading space.
                    this.FixedDestiantions = new List<string>(addresses).AsReadOnly();
                }
            }

            // Assigned last, so an exception above leaves Enabled at its default of false.
            this.Enabled = enabled;
        }

        /// <summary>
        /// Освобождает ресурсы, вызывая метод Dispose(bool).
        /// </summary>
        public void Dispose()
        {
            // There is nothing to free, but this keeps the standard dispose pattern so a subclass
            // can override it.
            this.Dispose(true);
            // Has no effect without a finalizer, but is harmless if one is added later.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
