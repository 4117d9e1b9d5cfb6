/*
 * Edits the instance's OpenID Connect settings. During begin processing the configuration manager
 * is taken from the service container and must also implement IOidcConfigurationProvider. For each
 * record the current OidcConfiguration is read, passed to ApplyChanges, saved through the manager
 * and written to the pipeline. The base ApplyChanges does nothing, so this class alone saves and
 * outputs the configuration unchanged.
 */
using System.Management.Automation;

using NortaVio.DSS.Common.Utils.Configuration;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.OpenIdConnect
{
    /// <remarks/>
    public class OidcConfigurationBaseCmd : PSCmdletBase
    {
        /// <remarks/>
        internal IInstanceConfigurationManager cfgMgr = null;

        /// <remarks/>
        internal OidcConfiguration targetObject = null;

        /// <remarks/>
        protected override PsConfigurationType ConfigurationType
        {
            get { return PsConfigurationType.OpenIdConnect; }
        }

        /// <remarks/>
        protected override void BeginProcessingOverride()
        {
            cfgMgr = GetManager<IInstanceConfigurationManager>();

            if (cfgMgr == null)
            {
                throw new CustomFatalException("Сервис контейнер не содержит объект типа " + typeof(IInstanceConfigurationManager).Name + ".");
            }

            // This check guarantees that the cast in ProcessRecordOverride yields a provider, so
            // the code there uses it without a null test.
            if (!(cfgMgr is IOidcConfigurationProvider))
            {
                throw new CustomFatalException(string.Format("Менеджер конфигурации {0} не реализует интерфейс ", cfgMgr.GetType()) + typeof(IOidcConfigurationProvider).Name + ".");
            }
        }

        /// <remarks/>
        protected override void ProcessRecordOverride()
        {
            OidcConfiguration c = (cfgMgr as IOidcConfigurationProvider).OidcConfiguration;
            ApplyChanges(c);

            // If saving fails, the manager's collected error text is thrown and the modified
            // object is never written to the pipeline.
            if (!cfgMgr.SaveConfiguration())
            {
                throw new ConfigurationManagerException(cfgMgr.AggregatedErrorMessage, "Ошибка сохранения конфигурации.");
            }

            WriteObject(c);
        }

        /// <remarks/>
        protected virtual void ApplyChanges(OidcConfiguration cfg) { }
    }
}
