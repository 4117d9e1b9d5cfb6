/*
 * Builds a message of event type GenericPSManagementConfig that records who ran a PowerShell
 * management action and what it did. The login and SID come from the Windows account the process
 * runs under. The realm is the machine name, and the configuration type, action, cmdlet name and
 * parameter text are taken from the caller.
 */
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Notify.Messages;
using NortaVio.DSS.Common.Utils.Messages;
using System;

namespace NortaVio.DSS.PowerShell.Common.Notification.Messages
{
    public class GenericPowershellMessage : DSSMessage
    {
        public GenericPowershellMessage(string configType, string action, string cmdletName, string parameters)
            : base(EventTypeEnum.GenericPSManagementConfig)
        {
            var identity = System.Security.Principal.WindowsIdentity.GetCurrent();
            Parameters.Add("Login", identity.Name);
            Parameters.Add("Role", "Powershell");
            // User can be null for some identities, and the ?. then stores a null UserID instead
            // of throwing.
            Parameters.Add("UserID", identity.User?.Value);
            Parameters.Add("Realm", Environment.MachineName);
            Parameters.Add("ConfigurationType", configType);
            Parameters.Add("ActionName", action);
            Parameters.Add("PowershellParams", parameters);
            Parameters.Add(MessageParameters.CmdletName, cmdletName);
        }
    }
}
