namespace NortaVio.DSS.Identity
{
    /// <summary>
    /// Параметры https-сервера myDSS.
    /// </summary>
    public enum MyDssSystemPropertyName
    {
        /// <summary>
        /// Included in the set of settings that may be shown to anonymous users.
        /// </summary>
        KeySecondPartLength,

        /// <summary>
        /// Требовать проверку фингерпринта устройства.
        /// </summary>
        DeviceFingerprintRequired,

        /// <summary>
        /// Included in the set of settings that may be shown to anonymous users.
        /// </summary>
        KeyInfoDivideRequired,

        /// <summary>
        /// Included in the set of settings that may be shown to anonymous users.
        /// </summary>
        KeyInfoDivideByUserRequired,

        /// <summary>
        /// Способ отображения QR-кода.
        /// </summary>
        QrCodeDisplayFormat,

        /// <summary>
        /// Разрешить отправку QR-кода по электронной почте.
        /// </summary>
        SendQrCodeByEmailPermitted,
        
        /// <summary>
        /// Требования указанной политики к паролям.
        /// </summary>
        PasswordPolicy,

        /// <summary>
        /// Запретить запуск на МАРМ, работающему в режиме песочницы.
        /// </summary>
        DenyOSProtection,

        /// <summary>
        /// Included in the set of settings that may be shown to anonymous users.
        /// </summary>
        MyDssSelfRegEnabled,

        /// <summary>
        /// Тип защиты ключевых контейнеров.
        /// </summary>
        MyDssKeyProtectionType,

        /// <summary>
        /// URL адрес сервиса myDSS.
        /// </summary>
        MyDssServiceUrl,

        /// <summary>
        /// Шаг счётчика в секундах.
        /// </summary>
        MyDssTimeStep,

        /// <summary>
        /// Временное окно в количестве шагов.
        /// </summary>
        MyDssTimeWindow,

        /// <summary>
        /// Для неавторизованных устройств выполнять генерацию новых криптографических ключей перед каждым входом.
        /// </summary>
        MultiusableKInit,

        /// <summary>
        /// Требовать проверку одноразовых криптографических ключей проверки.
        /// </summary>
        NonceVerificationRequired,

        /// <summary>
        /// Хранилище сертификатов Центров Сертификации, которым доверяет производитель УКЭП.
        /// </summary>
        TrustedIssuersStoreName,

        /// <summary>
        /// Длинна кода подтверждения.
        /// </summary>
        ConfirmationCodeLength,

        /// <summary>
        /// The member names are used as keys in the JSON parameters. Renaming a member changes its
        /// key and the stored values no longer match.
        /// </summary>
        AuthnLockoutEnabled,

        IncludeLoginInProfile,

        KInitLifeTimeDays,

        ProfileChangesVerificationRequired,

        CertifyWithUntrustedIssuers,

        LoginType,

        DocumentSelectionMode,

        /// <summary>
        /// Публичный адрес внешнего сервиса (myDSS или аналог)
        /// </summary>
        MyDssAddress,

        ExternalPushServiceUrl,

        EnablePushService,

        AppPackage,
        AppPackageIOS,
        AppPackageAndroid,
        AppPackageHuawei,

        ProviderUID
    }
}
