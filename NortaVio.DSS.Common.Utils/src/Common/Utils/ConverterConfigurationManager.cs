using System.Collections.Generic;

using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.Converters;

namespace NortaVio.DSS.Common.Utils
{
    /// <summary>
    /// Класс управления конфигурацией хранилища
    /// </summary>
    public class ConverterConfigurationManager : InstanceConfigurationManager<ConverterConfiguration>, IConverterConfigurationManager
    {
        // провайдер конфигурации
        private readonly IConfigurationProvider configurationProvider;

        /// <summary>
        /// validateExisting is passed to the base class. The provider is kept only so that
        /// GetConfigurationProvider can return it.
        /// </summary>
        public ConverterConfigurationManager(
            IConfigurationProvider provider, bool validateExisting)
            : base(validateExisting)
        {
            // навязанная связка с провайдером настроек
            configurationProvider = provider;
        }

        /// <summary>
        /// Список обслуживаемых типов документов, предоставлемых оператором
        /// </summary>
        public List<DssDocumentType> DocumentTypes
        {
            // Both accessors go through ConfigurationData. The setter replaces the whole list
            // rather than merging into it.
            get { return ConfigurationData.DssDocumentTypes; }
            set { ConfigurationData.DssDocumentTypes = value; }
        }

        protected override int CurrentVersion
        {
            // The constant version number this manager reports to the base class for its
            // configuration.
            get { return 1 /* ID актуальной версии конфигурации*/; }
        }

        protected override IConfigurationProvider GetConfigurationProvider()
        {
            return configurationProvider;
        }
    }
}
