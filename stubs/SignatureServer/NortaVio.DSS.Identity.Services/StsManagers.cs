// Stand-in for the identity service's (STS) registry manager and service configuration (NortaVio.DSS.Identity.Services).
using NortaVio.DSS.Common.Utils.RegistryManagers;

namespace NortaVio.DSS.Identity.Services.Managers
{
    /// <summary>Экземпляр Центра Идентификации в реестре: строка подключения к его БД.</summary>
    public class StsRegistryManager : DatabaseRegistryManager
    {
        public StsRegistryManager()
        {
            ApplicationType = DssApplicationType.Sts;
        }
    }
}

namespace NortaVio.DSS.Identity.Services.Configuration
{
    /// <summary>Настройки службы Центра Идентификации.</summary>
    public class StsServiceConfiguration
    {
        /// <summary>Отпечаток сертификата службы.</summary>
        public string ServiceCertificate { get; set; }
    }
}

namespace NortaVio.DSS.Identity.Services.Managers
{
    /// <summary>Менеджер криптопровайдеров Центра Идентификации.</summary>
    public class StsNortaVioviderManager : NortaVio.DSS.Common.Cryptography.Managers.DssNortaVioviderManager
    {
        public StsNortaVioviderManager(NortaVio.DSS.Common.Cryptography.Interfaces.IDssNortaVioviderStore store, NortaVio.DSS.Common.Cryptography.Interfaces.INortaVioviderManagerLogger logger)
            : base(store, logger)
        {
        }
    }
}
