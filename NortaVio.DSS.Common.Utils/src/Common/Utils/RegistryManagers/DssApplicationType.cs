namespace NortaVio.DSS.Common.Utils.RegistryManagers
{
    /// <summary>
    /// Тип приложения DSS. Имя элемента служит именем ключа реестра, под которым хранятся экземпляры приложения.
    /// </summary>
    public enum DssApplicationType
    {
        NOT_DEFINED,
        Unknown,
        Undefined,
        SigningService,
        SmsProxyService,
        HealthMonitor,
        AdsWS,
        AdsAdminWS,
        AdsNS,
        AdsAdminNS,
        CAdES,
        SigServ,
        TspWS,
        ValidPath,
        ValidPathAdmin,
        OCSPResponseService,
        // Identity service (STS), frontend, audit (analytics) service and myDSS server instances of the signature server.
        Sts,
        Frontend,
        AnalyticsService,
        MyDssServer
    }
}
