namespace NortaVio.DSS.PowerShell.Common.CmdLets
{
    /// <summary>
    /// Тип конфигурации, изменяемой командой (текст записи аудита - <see cref="Constants.ConfigTypeToTextDictionary"/>).
    /// </summary>
    public enum PsConfigurationType
    {
        /// <summary>
        /// Изменение конфигурации.
        /// </summary>
        Unspecified,

        /// <summary>
        /// Изменение учетных записей операторов.
        /// </summary>
        IdentityOperator,

        /// <summary>
        /// Изменение политик доступа к операциям.
        /// </summary>
        DssAccessPolicy,

        /// <summary>
        /// Изменение параметров метода аутентификации AirKey.
        /// </summary>
        AirKeyAuth,

        /// <summary>
        /// Управление профилями токенов аутентификации.
        /// </summary>
        TokenProfile,

        /// <summary>
        /// Управление методами аутентификации.
        /// </summary>
        AuthenticationMethod,

        /// <summary>
        /// Изменение политик утверждений групп.
        /// </summary>
        ClaimPolicy,

        /// <summary>
        /// Изменение политик подтверждения операций.
        /// </summary>
        ConfirmationPolicy,

        /// <summary>
        /// Изменение конфигурации плагинов конвертации документов.
        /// </summary>
        ConverterPlugin,

        /// <summary>
        /// Управление криптопровайдерами ЦИ.
        /// </summary>
        NortaViovider,

        /// <summary>
        /// Изменение параметров кастомизации.
        /// </summary>
        Customization,

        /// <summary>
        /// Изменение параметров.
        /// </summary>
        StsAdministrator,

        /// <summary>
        /// Изменение параметров сторонних ЦИ.
        /// </summary>
        IdentityProvider,

        /// <summary>
        /// Изменение параметров экземпляра.
        /// </summary>
        Properties,

        /// <summary>
        /// Изменение конфигурации конечных точек.
        /// </summary>
        Endpoint,

        /// <summary>
        /// Изменение конфигурации модулей УЦ.
        /// </summary>
        Enrollment,

        /// <summary>
        /// Изменение групп пользователей.
        /// </summary>
        IdentityGroup,

        /// <summary>
        /// Управление экземплярами ЦИ.
        /// </summary>
        StsInstance,

        /// <summary>
        /// Изменение параметров метода аутентификации MobileAuth.
        /// </summary>
        MobileAuth,

        /// <summary>
        /// Изменение конфигурации модудлей оповещения.
        /// </summary>
        Notifier,

        /// <summary>
        /// Изменение параметров метода аутентификации OAuth.
        /// </summary>
        OAuth,

        /// <summary>
        /// Изменение политик компонент имени субъектов.
        /// </summary>
        RdnPolicy,

        /// <summary>
        /// Изменение конфигурации доверенных сторон.
        /// </summary>
        RelyingParty,

        /// <summary>
        /// Изменение конфигурации областей использования маркеров.
        /// </summary>
        Scope,

        /// <summary>
        /// Управление идентификаторами сессии.
        /// </summary>
        SessionId,

        /// <summary>
        /// Изменение параметров метода аутентификации SimAuth.
        /// </summary>
        SimAuth,

        /// <summary>
        /// Управление трассировкой экземпляра ЦИ.
        /// </summary>
        Tracing,

        /// <summary>
        /// Управление плагинами экземпляра.
        /// </summary>
        Audit,

        /// <summary>
        /// Управление шаблонами событий аудита.
        /// </summary>
        FormatterTemplate,

        /// <summary>
        /// Конфигурация доверенных издателей.
        /// </summary>
        TrustedIssuer,

        /// <summary>
        /// Конфигурация настроек WSFed.
        /// </summary>
        WsFederation,

        /// <summary>
        /// Управление параметрами компонент различительного имени.
        /// </summary>
        Rdn,

        /// <summary>
        /// Изменение политики паролей ЦИ.
        /// </summary>
        PasswordPolicy,

        /// <summary>
        /// Изменение политик учетных записей.
        /// </summary>
        AccountPolicy,

        /// <summary>
        /// Изменение параметров метода аутентификации MyDSS.
        /// </summary>
        MyDss,

        /// <summary>
        /// Управление администраторами Сервиса Подписи.
        /// </summary>
        SignServerAdministrator,

        /// <summary>
        /// Изменение конфигурации экземпляров Сервиса Подписи.
        /// </summary>
        SignServerInstance,

        /// <summary>
        /// Управление лицензиями.
        /// </summary>
        License,

        /// <summary>
        /// Управление конфигурацией событий службы.
        /// </summary>
        Events,

        /// <summary>
        /// Управление XMLDSig-преобразованиями.
        /// </summary>
        XmlTransform,

        /// <summary>
        /// Управление TSP-службами.
        /// </summary>
        TspService,

        /// <summary>
        /// Настройки OpenID Connect.
        /// </summary>
        OpenIdConnect,

        /// <summary>
        /// Хранилище операций.
        /// </summary>
        OperationStore,

        /// <summary>
        /// Плагины.
        /// </summary>
        Plugin
    }
}
