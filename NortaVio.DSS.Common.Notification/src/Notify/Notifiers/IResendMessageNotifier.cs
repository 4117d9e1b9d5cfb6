using System;

namespace NortaVio.DSS.Common.Notification.Notify.Notifiers
{
    /// <summary>
    /// This interface must be inplemented by notifiers with the option of resend messages.
    /// </summary>
    public interface IResendMessageNotifier
    {
        /// <summary>
        /// Sets the logger to be used when it is necessary to write a message about canceling resending.
        /// </summary>
        void SetFailedMessageLogger(Action<String> logger);

        /// <summary>
        /// Resends a messages from a file.
        /// </summary>
        /// <param name="filePath">Path to the file with messages.</param>
        void ResendMessages(string filePath);
    }
}
