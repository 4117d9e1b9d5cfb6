/*
 * Unregisters an existing internal notifier and writes the Notifier as it was before removal.
 */
using System.Management.Automation;

using NortaVio.DSS.Common.Notification.Managers;
using NortaVio.DSS.PowerShell.Common.CmdLets;
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Notification.Notifiers.InternalNotifier
{
    public class RemoveDssInternalNotifierBaseCmd : DssInternalNotifierBaseCmd
    {
        protected sealed override Notifier ProcessNotifier(int notifierId)
        {
            // The output is built before UnregisterNotifier is called, while the description is
            // still listed, because GetNotifierDTOById throws when the ID is not found.
            var result = GetNotifierDTOById(notifierId);
            var notificationInternalManagerFactory = GetManager<NotificationInternalManagerFactory>();
            notificationInternalManagerFactory.UnregisterNotifier(notifierId);

            return result;

        }
    }
}
