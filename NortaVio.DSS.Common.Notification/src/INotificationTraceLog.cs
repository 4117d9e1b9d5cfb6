using NortaVio.DSS.Common.Notification.Notify.Messages;

namespace NortaVio.DSS.Common.Notification
{
    /// <summary>
    /// Интерфейс трассировочных событий
    /// </summary>
    public interface INotificationTraceLog
    {
        /// <summary>
        /// Трассировка запуска отправки сообщения оповещения
        /// </summary>
        /// <param name="msg">Запускаемое сообщение</param>
        void SendMessageStartTrace(DSSTargetedMessage msg);

        /// <summary>
        /// Трассировка отформатированного сообщения
        /// </summary>
        /// <param name="formatedMsg">Отформатированное сообщение</param>
        void FormatedMessageTrace(string formatedMsg);

        /// <summary>
        /// Трассировка ошибки отправки сообщения оповещения
        /// </summary>
        /// <param name="msgInfo">Информация об ошибке</param>
        /// <param name="ttl">TTL сообщения</param>
        void SendMessageErrorTrace(string msgInfo, int ttl);

    }
}
