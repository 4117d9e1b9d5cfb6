/*
 * Sets the notifier's enabled state to false through the factory, then re-reads it and returns it
 * as a Notifier for the base class to write.
 */
using NortaVio.DSS.Common.Notification.Managers;
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Notification.Notifiers
{
    /// <summary>
    /// Выключить модуль оповещения.
    /// </summary>
    public class DisableDssNotifierBaseCmd : DssNotifierBaseCmd
    {
        protected sealed override Notifier ProcessNotifier(int notifierId)
        {
            GetManager<NotificationManagerFactory>().SetNotifierState(notifierId, false);
            return GetNotifierDTOById(notifierId);
        }
    }
}
