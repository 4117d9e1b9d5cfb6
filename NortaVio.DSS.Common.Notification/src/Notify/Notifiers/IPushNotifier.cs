namespace NortaVio.DSS.Common.Notification.Notify.Notifiers
{
    /// <summary>
    /// This interface must be inplemented by Mobile notifiers.
    /// </summary>
    public interface IPushNotifier
    {
        /// <summary>
        /// Айдишник оповещателя в системе - используется для полноценной работы щаблонов
        /// </summary>
        string MyDssSystemId { get; }
    }
}
