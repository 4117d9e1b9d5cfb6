using NortaVio.DSS.Common.Notification.Entities;
using System;
using NotifierTypeEntity = NortaVio.DSS.Common.Notification.Entities.NotifierType;
using NortaVio.DSS.Common.Notification.Enums;

namespace NortaVio.DSS.Common.Notification.Data
{
    /// <summary>
    /// Notifier type parsed from its "type, assembly" name plus a destination kind.
    /// </summary>
    public class NotifierTypeDescription: TypeDescription
    {
        /// <summary>
        /// Идентификатор типа оповещателя
        /// </summary>
        public int ID { get; private set; }

        /// <summary>
        /// Тип оповещателя
        /// </summary>
        public DestinationTypeEnum Type { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="notifierType">Тип оповещателя.</param>
        internal NotifierTypeDescription(NotifierTypeEntity notifierType)
            : base(notifierType.Name)
        {
            // The base constructor already dereferences notifierType.Name, so a null argument
            // fails there before this check runs.
            if (notifierType == null)
            {
                throw new ArgumentNullException("notifierType");
            }

            ID = notifierType.ID;

            DestinationTypeEnum type;
            // The Type text must be a DestinationTypeEnum name (or number); otherwise construction
            // fails with the ID and the raw value.
            if (!Enum.TryParse(notifierType.Type, out type))
            {
                throw new ArgumentException(
                    string.Format("Не удалось разобрать тип модуля оповещения с ID={0}. Значение: {1}", ID, notifierType.Type));
            }
            Type = type;
        }
    }
}
