using System;
using NortaVio.DSS.Common.Plugins;

namespace NortaVio.DSS.Common.Notification
{
    /// <summary>
    /// Журнал аудита ошибок работы с оповещателями
    /// </summary>
    public interface INotificationEventLog : INotificationPluginEventLog
    {
        /// <summary>
        /// Обработка ошибки при оповещении с ошибкой.
        /// </summary>
        /// <param name="action">Действие</param>
        /// <param name="message">Сообщение об ошибке</param>
        /// <param name="ex">Исключение</param>
        void HandleError(NotificationActionsEnum action, string message, Exception ex);

        /// <summary>
        /// Обработка ошибки при оповещении с ошибкой.
        /// </summary>
        /// <param name="action">Действие.</param>
        /// <param name="message">Сообщение об ошибке</param>
        void HandleError(NotificationActionsEnum action, string message);

        /// <summary>
        /// Запись в журнал информационного сообщения, если интерфейс поддерживает такую запись.
        /// </summary>
        /// <param name="action">Действие.</param>
        /// <param name="message">Сообщение.</param>
        void HandleInfo(NotificationActionsEnum action, string message);

        /// <summary>
        /// Запись в журнал предупреждения, если интерфейс поддерживает такую запись.
        /// </summary>
        /// <param name="action">Действие.</param>
        /// <param name="message">Сообщение.</param>
        void HandleWarning(NotificationActionsEnum action, string message);
    }
}
