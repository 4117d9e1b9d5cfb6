/*
 * Removes the resolved instance through the derived class's instance manager; it does nothing when
 * no instance was resolved, and it turns the manager's IntegratedRemoveError text into a warning
 * rather than a failure.
 */
namespace NortaVio.DSS.PowerShell.Common.CmdLets.Instance
{
    using System.Management.Automation;

    using NortaVio.DSS.Common.Utils;
    using NortaVio.DSS.Common.Utils.RegistryManagers;

    [AdministratorPermission]
    public abstract class RemoveInstanceBaseCmd : InstanceBaseCmd
    {
        protected override void ProcessRecordOverride()
        {
            if (!InstanceExists)
            {
                return;
            }

            InstanceManagerBase instanceManager = GetInstanceManager();
            instanceManager.RemoveInstance();
            if (!string.IsNullOrEmpty(instanceManager.IntegratedRemoveError))
            {
                WriteWarning(instanceManager.IntegratedRemoveError);
            }
        }
    }
}
