namespace NortaVio.DSS.Common.Notification.Notify.Notifiers
{
    /// <summary>
    /// Describes notifier reserved mechanism.
    /// </summary>
    internal interface INotifierReserved
    {
        /// <summary>
        /// Returns true if notifier is reserved, otherwise false.
        /// </summary>
        bool IsReserved { get; }

        /// <summary>
        /// Returns true if notifier is for reserve, otherwise false.
        /// </summary>
        bool IsForReserve { get; }

        /// <summary>
        /// Get reserved notifier id
        /// </summary>
        int ReserveNotifierID { get; }

        /// <summary>
        /// Set reserved notifier.
        /// </summary>
        /// <param name="notifier">Notifier</param>
        void SetReservedNotifier(INotifier notifier);
    }
}
