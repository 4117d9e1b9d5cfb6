using NortaVio.DSS.Common.Notification.Data;

namespace NortaVio.DSS.Common.Notification {
    /// <summary>
    /// Both properties start as null. FixDestinationList is meant for
    /// DestinationDictionary.AddFixedDestinations, which accepts null.
    /// </summary>
    public class NotificationSettings {

        public NotificationSettings() {
        }

        /// <summary>
        /// Получение или установка фиксированных адресов назначения
        /// </summary>
        public DestinationDictionary FixDestinationList { get; set; }

        /// <summary>
        /// Получение или установка типов событий
        /// </summary>
        public EventCollection EventTypes { get; set; }
    }
}
