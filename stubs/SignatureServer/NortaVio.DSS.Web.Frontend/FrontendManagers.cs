// Stand-in for the frontend's registry and configuration managers (NortaVio.DSS.Web.Frontend).
// The frontend keeps its configuration in its registry instance key, value "Configuration" (JSON).
using System;
using System.Collections.Generic;
using NortaVio.DSS.Common.Utils.RegistryManagers;
using NortaVio.DSS.Common.Utils.WIF;
using NortaVio.DSS.Web.Frontend.Managers;
using Newtonsoft.Json.Linq;

namespace NortaVio.DSS.Web.Frontend.Managers
{
    /// <summary>Экземпляр Frontend в реестре.</summary>
    public class FrontendRegistryManager : DssRegistryManager
    {
        public FrontendRegistryManager()
        {
            ApplicationType = DssApplicationType.Frontend;
        }

        internal string Configuration { get; private set; }

        public override void Validate(bool validateOnlyValues)
        {
        }

        protected override void SaveInternal()
        {
        }

        protected override void InitInternal()
        {
            Configuration = GetStringValue("Configuration");
        }
    }
}

namespace NortaVio.DSS.Web.Frontend.Configuration
{
    /// <summary>Конфигурация экземпляра Frontend.</summary>
    public class FrontendConfigurationManager
    {
        private readonly string siteId;
        private readonly string applicationName;

        public FrontendConfigurationManager(string siteId, string applicationName, bool createIfNotExists)
        {
            this.siteId = siteId;
            this.applicationName = applicationName;
        }

        public List<Exception> Errors { get; } = new List<Exception>();

        /// <summary>Отпечаток сертификата службы.</summary>
        public string ServiceCertificate { get; private set; }

        public List<DssClaimsProviderTrust> TrustedIssuers { get; private set; } = new List<DssClaimsProviderTrust>();

        public bool LoadConfiguration()
        {
            try
            {
                var registryManager = new FrontendRegistryManager();
                registryManager.Init(siteId, applicationName, true);
                var configuration = JObject.Parse(registryManager.Configuration ?? "{}");
                ServiceCertificate = (string)configuration["ServiceCertificate"];
                TrustedIssuers = configuration["TrustedIssuers"]?.ToObject<List<DssClaimsProviderTrust>>() ?? new List<DssClaimsProviderTrust>();
                return true;
            }
            catch (Exception e)
            {
                Errors.Add(e);
                return false;
            }
        }
    }
}
