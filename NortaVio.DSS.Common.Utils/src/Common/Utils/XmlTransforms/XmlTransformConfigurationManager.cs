using System;
using System.Collections.Generic;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.Plugins;

namespace NortaVio.DSS.Common.Utils.XmlTransforms
{
    /// <summary>
    /// Класс, реализующий функциональность по работе с конфигурацией плагинов трансформации документов.
    /// </summary>
    public class XmlTransformConfigurationManager : InstanceConfigurationManager<XmlTransformsConfiguration>, IPluginConfigurationManager<XmlTransformInfo>
    {
        private readonly IConfigurationProvider configurationProvider;
        
        /// <summary>
        /// validateExisting is passed to the base class. The plugin manager always passes false.
        /// </summary>
        public XmlTransformConfigurationManager(IConfigurationProvider provider, Boolean validateExisting) : base(validateExisting)
        {
            configurationProvider = provider;
        }

        /// <summary>
        /// Информация о трансфомах, расположенных в плагинах.
        /// </summary>
        public List<XmlTransformInfo> PluginInfos
        {
            // The property works on the loaded configuration data, so it is valid only after the
            // configuration has been loaded.
            get { return ConfigurationData.Transforms; }
            set { ConfigurationData.Transforms = value; }
        }

        /// <summary>
        /// Текущая версия конфигурации.
        /// </summary>
        protected override int CurrentVersion
        {
            get { return 1; }
        }

        /// <summary>
        /// Получение провайдера конфигурации.
        /// </summary>
        /// <returns></returns>
        protected override IConfigurationProvider GetConfigurationProvider()
        {
            return configurationProvider;
        }
    }
}
