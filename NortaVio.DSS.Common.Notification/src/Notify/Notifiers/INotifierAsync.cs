namespace NortaVio.DSS.Common.Notification.Notify.Notifiers
{
    /// <summary>
    /// This interface must be inplemented by notifiers with the option of asynchronous notification.
    /// </summary>
    public interface INotifierAsync
    {
        /// <summary>
        /// Asynchronous operation support.
        /// </summary>
        bool IsAsyncSupported { get; }
    }
}
