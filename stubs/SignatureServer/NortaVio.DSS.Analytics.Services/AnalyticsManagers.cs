// Stand-in for the audit (analytics) service's registry and crypto-provider managers (NortaVio.DSS.Analytics.Services).
using NortaVio.DSS.Common.Cryptography.Interfaces;
using NortaVio.DSS.Common.Cryptography.Managers;
using NortaVio.DSS.Common.Utils.RegistryManagers;

namespace NortaVio.DSS.Analytics.Services.Managers
{
    /// <summary>Экземпляр Сервиса Аудита в реестре: строка подключения к его БД.</summary>
    public class AnalyticsRegistryManager : DatabaseRegistryManager
    {
        public AnalyticsRegistryManager()
        {
            ApplicationType = DssApplicationType.AnalyticsService;
        }
    }
}

namespace NortaVio.DSS.Analytics.Services.Crypto
{
    /// <summary>Менеджер криптопровайдеров Сервиса Аудита.</summary>
    public class AnalyticsNortaVioviderManager : DssNortaVioviderManager
    {
        public AnalyticsNortaVioviderManager(IDssNortaVioviderStore store, INortaVioviderManagerLogger logger)
            : base(store, logger)
        {
        }
    }
}
