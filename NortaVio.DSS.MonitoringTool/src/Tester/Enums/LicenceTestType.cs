using System;
using System.ComponentModel;

namespace NortaVio.DSS.MonitoringTool.Tester.Enums
{
    /// <summary>
    /// Every product tier includes Base (2), so a flag test for Base also matches any product tier;
    /// tiers differ only in their extra bit.
    /// </summary>
    [Flags]
    public enum LicenceTestType
    {
        /// <summary>
        /// -1 has all bits set, so it contains every tier; -2 has every bit but 1 set.
        /// </summary>
        Complite = -1, //все включено
        [Description("Сервер мониторинга")]
        MonitoringCenter = -2, //безлимитная лицензия для клиента
        None = 0,
        // Names the checks of 006 give the DSS licence.
        All = Dss, AnalyticsService = Dss, AuditNortaVioviderTest = Dss, Cadaster = Dss, CryptoCloudTests = Dss, INFO_SERVICE = Dss,
        LicenceSigningPack = Dss, Manager = Dss, MonitoringDssDependent = Dss, SignService = Dss, StsLicense = Dss,
        Base = 2, //обязательный для просмотра длс, таких как ocsp\tsp\ota\dss\svs\нгейт
        [Description("Центр мониторинга для DSS")]
        Dss = 2 + 4,
        [Description("Центр мониторинга для ЦР УЦ")]
        CaRa = 2 + 8,
        [Description("Центр мониторинга для ЦС УЦ")]
        CaCa = 2 + 16,
        [Description("Центр мониторинга для TSP Server")]
        Tsp = 2 + 32, //только TSP
        [Description("Центр мониторинга для OCSP Server")]
        Ocsp = 2 + 64, //только ocsp
        [Description("Центр мониторинга для SVS")]
        Svs = 2 + 128, //только SVS
        [Description("Центр мониторинга для OTA")]
        Ota = 2 + 256,
        [Description("Центр мониторинга для NGATE")]
        Ngate = 2 + 512, //только NGate
        NOLIC_TEST = Base, // экземпляр, не требующий отдельной лицензии

    }
}
