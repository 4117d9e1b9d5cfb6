namespace NortaVio.DSS.PowerShell.Common.CmdLets
{
    /// <summary>
    /// Тип конфигурации, изменяемой командой (текст записи аудита - <see cref="Constants.ConfigTypeToTextDictionary"/>).
    /// </summary>
    public enum PsConfigurationType
    {
        Unspecified,
        IdentityOperator,
        DssAccessPolicy,
        AirKeyAuth,
        TokenProfile,
        AuthenticationMethod,
        ClaimPolicy,
        ConfirmationPolicy,
        ConverterPlugin,
        NortaViovider,
        Customization,
        StsAdministrator,
        IdentityProvider,
        Properties,
        Endpoint,
        Enrollment,
        IdentityGroup,
        StsInstance,
        MobileAuth,
        Notifier,
        OAuth,
        RdnPolicy,
        RelyingParty,
        Scope,
        SessionId,
        SimAuth,
        Tracing,
        Audit,
        FormatterTemplate,
        TrustedIssuer,
        WsFederation,
        Rdn,
        PasswordPolicy,
        AccountPolicy,
        MyDss,
        SignServerAdministrator,
        SignServerInstance,
        License,
        Events,
        XmlTransform,
        TspService,
        OpenIdConnect,
        OperationStore,
        Plugin
    }
}
