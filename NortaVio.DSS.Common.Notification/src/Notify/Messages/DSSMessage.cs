namespace NortaVio.DSS.Common.Notification.Notify.Messages
{
    using System.Collections.Generic;

    using NortaVio.DSS.Common.Notification.Enums;
    using NortaVio.DSS.Common.Utils.Messages;

    /// <summary>
    /// Основной набор данных сообщения DSS.
    /// </summary>
    public class DSSMessage : MessageBase
    {
        #region Constructor
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="type">Тип сообщения.</param>
        public DSSMessage(EventTypeEnum type = EventTypeEnum.Unknown)
        {
            // Установить тип события и пустой набор параметров
            this.Type = type;
            // Starts empty so Set and readers never meet a null dictionary.
            this.Parameters = new Dictionary<string, object>();
            // Установить пустой набор адресатов
            this.Destinations = new DestinationDictionary();
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="destinations">Набор адресатов.</param>
        /// <param name="type">Тип сообщения.</param>
        public DSSMessage(
            DestinationDictionary destinations,
            EventTypeEnum type = EventTypeEnum.Unknown)
            : this(type)
        {
            // Replaces the empty set made by the chained constructor; a null argument is stored as
            // is.
            this.Destinations = destinations;
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="addresseeId">Идентификатор адресата сообщения.</param>
        /// <param name="type">Тип сообщения.</param>
        public DSSMessage(string addresseeId, EventTypeEnum type = EventTypeEnum.Unknown)
            : this(type)
        {
            this.AddresseeId = addresseeId;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Возвращает/устанавливает идентификатор адресата сообщения.
        /// </summary>
        public string AddresseeId { get; set; }

        /// <summary>
        /// Возвращает/устанавливает тип сообщения <see cref="EventTypeEnum" />.
        /// </summary>
        public EventTypeEnum Type { get; set; }

        /// <summary>
        /// Возвращает/устанавливает набор адресатов <see cref="DestinationDictionary" />.
        /// </summary>
        public DestinationDictionary Destinations { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Устанавливает указанный параметр сообщения.
        /// </summary>
        /// <param name="paramName">Имя параметра сообщения.</param>
        /// <param name="paramValue">Значение параметра сообщения.</param>
        public void Set(string paramName, object paramValue)
        {
            // Delegates to the base parameter store, so a targeted message copies the value later.
            base.SetParameter(paramName, paramValue);
        }
        #endregion
    }
}
