using NortaVio.DSS.Common.Notification.Notify.Messages;

namespace NortaVio.DSS.Common.Notification
{
    /// <summary>
    /// Обработчик сообщений в таблице недоставленных сообщений от всех оповещателеле
    /// </summary>
    public delegate void DeadLetterQueueCallBack(DSSTargetedMessage message);
}
