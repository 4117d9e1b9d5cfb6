/*
 * Base for commands that create an instance: the derived class's instance manager adds it, and the
 * command writes the resulting InstanceInfo. DisplayName and SiteName are offered as dynamic
 * parameters, and SiteName is limited to the IIS site names whenever these can be read. Lookup of
 * an existing instance is switched off, since the instance does not exist yet.
 */
namespace NortaVio.DSS.PowerShell.Common.CmdLets.Instance
{
    using System.Management.Automation;

    using NortaVio.DSS.Common.Utils;
    using NortaVio.DSS.Common.Utils.RegistryManagers;
    using NortaVio.DSS.PowerShell.Common.Objects;
    using Microsoft.Web.Administration;

    [AdministratorPermission]
    public abstract class NewInstaceBaseCmd : InstanceBaseCmd
    {
        /// <summary>
        /// Null until the runtime SiteName parameter has been bound.
        /// </summary>
        protected string SiteName => rtSiteName.IsSet ? rtSiteName.Value as string : null;

        [Parameter(Mandatory = false, HelpMessage = "Имя веб-приложения")]
        [Alias("an")]
        [ValidateNotNullOrEmpty]
        public string ApplicationName {get;set;}

        protected RuntimeDefinedParameter rtSiteName = new RuntimeDefinedParameter();

		protected override void ProcessRecordOverride()
        {
            var instanceManager = GetInstanceManager();
            // IsDefault is reported as true for each new instance; the other values are read back
            // from the manager after AddInstance.
            instanceManager.AddInstance();

            var instanceInfo = new InstanceInfo
            {
                DisplayName = instanceManager.DisplayName,
                SiteName = instanceManager.SiteName,
                ApplicationName = instanceManager.ApplicationName,
                SiteId = instanceManager.SiteId,
                IsDefault = true
            };
			
            WriteObject(instanceInfo);
        }

        /// <summary>
        /// Left empty so that the base lookup of an existing instance is skipped; that lookup warns
        /// when no instances exist yet and throws on an unparsable or missing default.
        /// </summary>
        protected override void BeginProcessingOverride()
        {
        }
        /// <summary>
        /// Both parameters are mandatory and reject empty values; any exception while building them
        /// returns null, and the command then has no dynamic parameters.
        /// </summary>
        public override object GetDynamicParameters()
        {
            try
            {
                var dictionary = new RuntimeDefinedParameterDictionary();
                this.rtDisplayName.Name = "DisplayName";
                this.rtDisplayName.ParameterType = typeof(string);

                var pa = new ParameterAttribute()
                {
                    Mandatory = true,
                    HelpMessage = "Имя экземпляра службы"
                };
                this.rtDisplayName.Attributes.Add(pa);
                this.rtDisplayName.Attributes.Add(new ValidateNotNullOrEmptyAttribute());
                dictionary.Add("DisplayName", this.rtDisplayName);

                this.rtSiteName.Name = "SiteName";
                this.rtSiteName.ParameterType = typeof(string);

                var spa = new ParameterAttribute()
                {
                    Mandatory = true,
                    HelpMessage = "Имя веб-сайта"
                };
                this.rtSiteName.Attributes.Add(spa);
                this.rtSiteName.Attributes.Add(new ValidateNotNullOrEmptyAttribute());

                // If the IIS sites cannot be enumerated, no ValidateSet is added and any site name
                // the user types is accepted.
                try
                {
                    var serverMan = new ServerManager();
                    var sitesNames = new System.Collections.Generic.List<string>();

                    foreach (Site s in serverMan.Sites)
                    {
                        sitesNames.Add(s.Name);
                    }

                    var sva = new ValidateSetAttribute(sitesNames.ToArray());
                    this.rtSiteName.Attributes.Add(sva);
                }
                catch
                {
                    // ни чего не делаем, так как в случае неудачи встроенного получения списка сайтов, этот список будет введен пользователем из командной строки
                }

                dictionary.Add("SiteName", this.rtSiteName);

                return dictionary;
            }
            catch
            {
                return null;
            }
        }
    }
}
