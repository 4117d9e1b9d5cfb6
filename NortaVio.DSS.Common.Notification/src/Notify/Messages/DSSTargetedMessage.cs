namespace NortaVio.DSS.Common.Notification.Notify.Messages
{
    using System;
    using System.Collections.Generic;

    using NortaVio.DSS.Common.Notification.Audit;
    using NortaVio.DSS.Common.Notification.Enums;
    using NortaVio.DSS.Common.Utils;
    using NortaVio.DSS.Common.Utils.Messages;

    /// <summary>
    /// Сообщение DSS, адресованное конкретному получателю.
    /// </summary>
    public class DSSTargetedMessage : MessageBase
    {
        #region Constructor
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="address">Адрес.</param>
        /// <param name="message">Сообщение DSS.</param>
        public DSSTargetedMessage(Address address, DSSMessage message)
        {
            // TTL is not set here, so it starts at 0, and the senders' retry arithmetic depends on
            // that.
            EventType = message.Type;
            base.Text = message.Text;
            // The parameters are copied with case-insensitive keys, so lookups such as
            // "Attachments" ignore case. The values themselves are shared.
            base.Parameters = new Dictionary<string, object>(message.Parameters, StringComparer.InvariantCultureIgnoreCase);
            Address = address;
            // Установить дату по ключу "Date".
            base.SetParameter("Date", DateTime.Now);
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="address">Адрес.</param>
        /// <param name="auditMsg">Сообщение аудита.</param>
        public DSSTargetedMessage(Address address, AuditMessage auditMsg)
        {
            // Assumes EventId values match EventTypeEnum; an unknown id becomes an unnamed enum
            // value rather than an error.
            EventType = (EventTypeEnum)auditMsg.EventId;
            base.Text = auditMsg.Text;
            // Shares the audit message's dictionary instead of copying it, and adds no "Date"
            // parameter.
            base.Parameters = auditMsg.Parameters;
            Address = address;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Возвращает id области.
        /// </summary>
        public int? ScopeId => this["ScopeId"] as int?;

        /// <summary>
        /// Возвращает тип события.
        /// </summary>
        public EventTypeEnum EventType { get; private set; }

        /// <summary>
        /// Возвращает адрес.
        /// </summary>
        public Address Address { get; private set; }

        /// <summary>
        /// Возвращает/устанавливает TTL (Time To Live - время жизни сообщения).
        /// </summary>
        public int TTL { get; set; }

        /// <summary>
        /// Возвращает/устанавливает признак сообщения, уже переданного обработчику недоставленных сообщений.
        /// </summary>
        public bool IsDeadMessage { get; set; }
        #endregion

        #region Public methods

        /// <summary>
        /// Проверяет наличие параметра в сообщении.
        /// </summary>
        /// <param name="parameter">Имя параметра.</param>
        /// <returns>Возвращает значение, показывающее, содержит ли сообщение указанный параметр.</returns>
        public bool Contains(string parameter)
        {
            // Case-insensitive only when the dictionary was built by the first constructor.
            return this.Parameters.ContainsKey(parameter);
        }
        #endregion
    }
}
