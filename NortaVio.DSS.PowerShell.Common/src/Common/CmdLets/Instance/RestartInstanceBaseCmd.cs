namespace NortaVio.DSS.PowerShell.Common.CmdLets.Instance
{
    using System.Management.Automation;

    using Microsoft.Web.Administration;

    using NortaVio.DSS.Common.Utils.RegistryManagers;
    using NortaVio.DSS.Common.Utils;

    /// <summary>
    /// Recycles the application pool of the resolved instance.
    /// </summary>
    public abstract class RestartInstanceBaseCmd : InstanceBaseCmd
    {
        protected override void ProcessRecordOverride()
        {
            base.ProcessRecordOverride();

            using (ServerManager serverManager = new ServerManager())
            {
                // The pool name is built from the site ID and the application name; for example
                // site 2 with application "Sign" gives "NortaVioDSS-2-Sign".
                string poolName = $"NortaVioDSS-{SiteId}-{AppNameFromRegistry}"; 
                serverManager.ApplicationPools[poolName].Recycle();
            }            
        }
    }
}
