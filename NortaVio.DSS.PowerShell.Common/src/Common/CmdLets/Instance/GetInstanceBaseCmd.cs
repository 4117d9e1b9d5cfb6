/*
 * Lists instances of the command's application type as InstanceInfo objects, either every
 * registered display name or only the given DisplayName. Each instance is read through
 * DssRegistryManager, gets its IIS site name by site ID, and is flagged IsDefault when its unique
 * ID matches the stored default. An instance that fails to load becomes warnings and is left out,
 * while the rest are still listed.
 */
namespace NortaVio.DSS.PowerShell.Common.CmdLets.Instance
{
    using System;
    using System.Collections.Generic;
    using System.Management.Automation;

    using NortaVio.DSS.Common.Utils;
    using NortaVio.DSS.Common.Utils.RegistryManagers;
    using NortaVio.DSS.PowerShell.Common.Objects;
    using Microsoft.Web.Administration;

    public abstract class GetInstanceBaseCmd : InstanceBaseCmd
    {
        /// <summary>
        /// Без имени перечисляются все экземпляры, экземпляр по умолчанию для этого не нужен.
        /// </summary>
        protected override bool DefaultInstanceRequired => false;

        protected override void ProcessRecordOverride()
        {
            // InstanceExists is false only when BeginProcessing found no instances of this type
            // and has already warned; with no default instance set it is still true here.
            if (!InstanceExists)
            {
                return;
            }

            var displayNames = new List<string>();
            if (string.IsNullOrEmpty(DisplayName))
            {
                displayNames = DssRegistryManager.GetInstancesDisplayName(ApplicationType);
            }
            else
            {
                displayNames.Add(DisplayName);
            }

            var defauildInstance = DssRegistryManager.GetDefaultInstance(ApplicationType);
            foreach (var displayName in displayNames)
            {
                try
                {
                    // The manager is re-initialized for every display name, so the values read
                    // below belong to the current instance.
                    DssRegistryManager registryManager = GetManager<DssRegistryManager>();
                    registryManager.Init(displayName);
                    var instanceInfo = new InstanceInfo { DisplayName = displayName, ApplicationName = registryManager.ApplicationName };

                    // A site ID that does not parse as an integer is not an error here: SiteId and
                    // SiteName simply stay unset.
                    if (int.TryParse(registryManager.SiteId, out int siteId))
                    {
                        instanceInfo.SiteId = siteId;
                        instanceInfo.SiteName = GetSiteNameById(siteId);
                    }

                    // The unique ID is compared with the default read once before the loop,
                    // ignoring case.
                    if (registryManager.InstanceUniqueId.Equals(defauildInstance, StringComparison.InvariantCultureIgnoreCase))
                    {
                        instanceInfo.IsDefault = true;
                    }

                    WriteObject(instanceInfo);
                }
                catch (Exception ex)
                {
                    // информация об этом экземпляре не будет включена в полный список экземпляров      
                    Exception currentEx = ex;
                    // Walks the InnerException chain so the root cause is shown too; for example,
                    // a wrapper exception with one inner exception yields two warnings.
                    while (currentEx != null)
                    {
                        WriteWarning(currentEx.Message);
                        currentEx = currentEx.InnerException;
                    }
                }
            }
        }

        /// <summary>
        /// Opens a ServerManager on each call and scans the IIS sites one by one, returning an
        /// empty string when no site has the ID.
        /// </summary>
        private string GetSiteNameById(int siteId)
        {
            using (ServerManager serverManager = new ServerManager())
            {
                foreach (Site site in serverManager.Sites)
                {
                    if (site.Id == siteId)
                    {
                        return site.Name;
                    }
                }
            }

            return string.Empty;
        }
    }
}
