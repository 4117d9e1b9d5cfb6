/*
 * Disables an existing internal notifier by ID and writes its refreshed state.
 */
using System.Management.Automation;

using NortaVio.DSS.Common.Notification.Managers;
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Notification.Notifiers.InternalNotifier
{
    public class DisableDssInternalNotifierBaseCmd : DssInternalNotifierBaseCmd
    {
        protected sealed override Notifier ProcessNotifier(int notifierId)
        {
            var notificationInternalManagerFactory = GetManager<NotificationInternalManagerFactory>();

            // The base class has already confirmed that the ID exists. The Notifier is built after
            // the state change, so its IsEnabled value reflects the change.
            notificationInternalManagerFactory.SetNotifierState(notifierId, false);
            return GetNotifierDTOById(notifierId);
        }
    }
}
