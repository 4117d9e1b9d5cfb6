/*
 * Base class for the WS-Federation configuration cmdlets. BeginProcessingOverride fetches the
 * instance configuration manager and checks that it implements IWsFederationConfigurationProvider.
 * ProcessRecordOverride then passes the federation configuration to ApplyChanges, saves it and
 * writes it to the pipeline. With the empty default ApplyChanges, the cmdlet saves and outputs the
 * current settings unchanged.
 */
using NortaVio.DSS.Common.Utils.Configuration;
using System.Management.Automation;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.WSFederation
{
    public class WsFederationConfigurationBaseCmd : PSCmdletBase
    {
        internal IInstanceConfigurationManager cfgMgr;

        internal FederationConfiguration targetObject;

        protected override PsConfigurationType ConfigurationType => PsConfigurationType.WsFederation;

        protected override void BeginProcessingOverride()
        {
            cfgMgr = GetManager<IInstanceConfigurationManager>();

            if (cfgMgr == null)
            {
                throw new CustomFatalException(
                    "Сервис контейнер не содержит объект типа " + typeof(IInstanceConfigurationManager).Name + ".");
            }

            // The later "as" cast in ProcessRecordOverride relies on this check; without it the
            // cast would yield null.
            if (!(cfgMgr is IWsFederationConfigurationProvider))
            {
                throw new CustomFatalException(string.Format("Менеджер конфигурации {0} не реализует интерфейс ",
                                   cfgMgr.GetType()) + typeof(IWsFederationConfigurationProvider).Name + ".");
            }
        }

        protected override void ProcessRecordOverride()
        {
            var c = (cfgMgr as IWsFederationConfigurationProvider).FederationConfiguration;
            ApplyChanges(c);
            // Saving runs even when ApplyChanges changed nothing. A failure raises an exception
            // carrying the manager's aggregated errors.
            if (!cfgMgr.SaveConfiguration())
            {
                throw new ConfigurationManagerException(cfgMgr.AggregatedErrorMessage, "Ошибка сохранения конфигурации.");
            }

            WriteObject(c);

        }

        /// <summary>
        /// Override point for derived cmdlets. The object passed in is the configuration that is
        /// saved afterwards, so changes made to it are persisted.
        /// </summary>
        protected virtual void ApplyChanges(FederationConfiguration cfg)
        {

        }
    }
}
