using System.Collections.Generic;
using NortaVio.DSS.Common.Notification.Entities;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Notify.Messages;

namespace NortaVio.DSS.Common.Notification
{
    /// <summary>
    /// Интерфейс оповещателя.
    /// </summary>
    public interface INotifier
    {
        /// <summary>
        /// Интервал повтора попыток обработки сообщения.
        /// </summary>
        int TTL { get; }

        /// <summary>
        /// Значение, указывающее, включен ли оповещатель.
        /// Если нет, сообщения не будут отправлены соответствующему оповещателю.
        /// </summary>
        bool Enabled { get; }

        /// <summary>
        /// Журнал аудита для записи трассировочных сообщений (tracelog).
        /// </summary>
        INotificationTraceLog TraceLog { get; set; }

        /// <summary>
        /// Журнал аудита для записи сообщений eventlog.
        /// </summary>
        INotificationEventLog EventLog { get; set; }

        /// <summary>
        /// Список постоянных направлений, которые всегда получают оповещения от этого оповещателя.
        /// </summary>
        IReadOnlyList<string> FixedDestiantions { get; }

        /// <summary>
        /// Возвращает тип назначения данного оповещателя.
        /// </summary>
        /// <returns>Тип назначения.</returns>
        DestinationTypeEnum GetDestinationType();

        /// <summary>
        /// Уведомить о сообщении.
        /// </summary>
        /// <param name="message">Сообщение с информацией о получателе.</param>
        /// <param name="isCritical">Критическая доставка сообщений</param>
        void Notify(DSSTargetedMessage message, bool isCritical);
    }
}
