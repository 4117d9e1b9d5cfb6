/*
 * Updates the resolved instance through the derived class's instance manager; it does nothing when
 * no instance was resolved, and it writes any IntegratedRemoveError text the manager leaves as a
 * warning.
 */
namespace NortaVio.DSS.PowerShell.Common.CmdLets.Instance
{
    using System.Management.Automation;

    using NortaVio.DSS.Common.Utils;
    using NortaVio.DSS.Common.Utils.RegistryManagers;

    [AdministratorPermission]
    public abstract class UpdateInstanceBaseCmd : InstanceBaseCmd
    {
        protected override void ProcessRecordOverride()
        {
            if (!InstanceExists)
            {
                return;
            }

            InstanceManagerBase instanceManager = GetInstanceManager();
            instanceManager.UpdateInstance();
            if (!string.IsNullOrEmpty(instanceManager.IntegratedRemoveError))
            {
                WriteWarning(instanceManager.IntegratedRemoveError);
            }
        }
    }
}
