/*
 * Exposes the document-type list and converter-module list held in the base class's configuration
 * data as read/write properties. It also hands the base class the provider given at construction
 * and a fixed version of 1. The getters return those lists as stored, and the setters replace them
 * outright.
 */
using System;
using System.Collections.Generic;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.Converters;

namespace NortaVio.DSS.Common.Utils
{
    public class SimConverterConfigurationManager :
        InstanceConfigurationManager<SimConverterConfiguration>,
        IConverterConfigurationManager
    {
        private readonly IConfigurationProvider configurationProvider;

        /// <summary>
        /// validateExisting goes unchanged to the base constructor, while provider is kept as given
        /// and returned by GetConfigurationProvider.
        /// </summary>
        public SimConverterConfigurationManager(IConfigurationProvider provider, Boolean validateExisting)
            : base(validateExisting)
        {
            configurationProvider = provider;
        }

        public List<DssDocumentType> DocumentTypes
        {
            get { return ConfigurationData.SimConverters; }
            set { ConfigurationData.SimConverters = value; }
        }

        public List<SimConverterModule> ConverterModules
        {
            get { return ConfigurationData.SimConverterModules; }
            set { ConfigurationData.SimConverterModules = value; }
        }

        protected override Int32 CurrentVersion
        {
            get { return 1; }
        }

        protected override IConfigurationProvider GetConfigurationProvider()
        {
            return configurationProvider;
        }
    }
}
