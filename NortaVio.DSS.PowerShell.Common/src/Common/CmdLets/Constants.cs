namespace NortaVio.DSS.PowerShell.Common.CmdLets
{
    using System.Collections.Generic;

    /// <summary>
    /// Константы для создания записей в журнале безопасности.
    /// </summary>
    public class Constants
    {
        //// конструктор
        /// <summary>
        /// Конструктор.
        /// </summary>
        public Constants()
        {
        } // конец Constants

        //// Константы

        /// <summary>
        /// Словарь, отображающий тип конфигурации в сообщение аудита.
        /// </summary>
        public static Dictionary<PsConfigurationType, string> ConfigTypeToTextDictionary = new Dictionary<PsConfigurationType, string>()
            {
                { PsConfigurationType.Unspecified, "Изменение конфигурации." }, 
                { PsConfigurationType.IdentityOperator, "Изменение учетных записей операторов" }, 
                { PsConfigurationType.DssAccessPolicy, "Изменение политик доступа к операциям" }, 
                { PsConfigurationType.AirKeyAuth, "Изменение параметров метода аутентификации AirKey" }, 
                { PsConfigurationType.TokenProfile, "Управление профилями токенов аутентификации" }, 
                { PsConfigurationType.AuthenticationMethod, "Управление методами аутентификации" }, 
                { PsConfigurationType.ClaimPolicy, "Изменение политик утверждений групп" }, 
                { PsConfigurationType.ConfirmationPolicy, "Изменение политик подтверждения операций" }, 
                { PsConfigurationType.ConverterPlugin, "Изменение конфигурации плагинов конвертации документов" }, 
                { PsConfigurationType.NortaViovider, "Управление криптопровайдерами ЦИ" }, 
                { PsConfigurationType.Customization, "Изменение параметров кастомизации" }, 
                { PsConfigurationType.StsAdministrator, "Изменение параметров." }, 
                { PsConfigurationType.IdentityProvider, "Изменение параметров сторонних ЦИ" }, 
                { PsConfigurationType.Properties, "Изменение параметров экземпляра" }, 
                { PsConfigurationType.Endpoint, "Изменение конфигурации конечных точек" }, 
                { PsConfigurationType.Enrollment, "Изменение конфигурации модулей УЦ" }, 
                { PsConfigurationType.IdentityGroup, "Изменение групп пользователей" }, 
                { PsConfigurationType.StsInstance, "Управление экземплярами ЦИ" }, 
                { PsConfigurationType.MobileAuth, "Изменение параметров метода аутентификации MobileAuth" }, 
                { PsConfigurationType.Notifier, "Изменение конфигурации модудлей оповещения" }, 
                { PsConfigurationType.OAuth, "Изменение параметров метода аутентификации OAuth" }, 
                { PsConfigurationType.RdnPolicy, "Изменение политик компонент имени субъектов" }, 
                { PsConfigurationType.RelyingParty, "Изменение конфигурации доверенных сторон" }, 
                { PsConfigurationType.Scope, "Изменение конфигурации областей использования маркеров" }, 
                { PsConfigurationType.SessionId, "Управление идентификаторами сессии" }, 
                { PsConfigurationType.SimAuth, "Изменение параметров метода аутентификации SimAuth" }, 
                { PsConfigurationType.Tracing, "Управление трассировкой экземпляра ЦИ" }, 
                { PsConfigurationType.Audit, "Управление плагинами экземпляра" }, 
                { PsConfigurationType.FormatterTemplate, "Управление шаблонами событий аудита" }, 
                { PsConfigurationType.TrustedIssuer, "Конфигурация доверенных издателей" }, 
                { PsConfigurationType.WsFederation, "Конфигурация настроек WSFed" }, 
                { PsConfigurationType.Rdn, "Управление параметрами компонент различительного имени" }, 
                { PsConfigurationType.PasswordPolicy, "Изменение политики паролей ЦИ" }, 
                { PsConfigurationType.AccountPolicy, "Изменение политик учетных записей" }, 
                { PsConfigurationType.MyDss, "Изменение параметров метода аутентификации MyDSS" }, 
                { PsConfigurationType.SignServerAdministrator, "Управление администраторами Сервиса Подписи" }, 
                { PsConfigurationType.SignServerInstance, "Изменение конфигурации экземпляров Сервиса Подписи" }, 
                { PsConfigurationType.License, "Управление лицензиями" },
                { PsConfigurationType.Events, "Управление конфигурацией событий службы" },
                { PsConfigurationType.XmlTransform, "Управление XMLDSig-преобразованиями" },
                { PsConfigurationType.TspService, "Управление TSP-службами" }
            };

        /// <summary>
        /// Словарь, отображающий глагол PowerShell в сообщение аудита.
        /// </summary>
        public static Dictionary<string, string> VerbToEventTextDictionary = new Dictionary<string, string>()
            {
                { "Add", "Добавление" }, 
                { "Remove", "Удаление" }, 
                { "Update", "Изменение" }, 
                { "Enable", "Активация" }, 
                { "Disable", "Деактивация" }, 
                { "Set", "Изменение" }, 
                { "Copy", "Копирование" }, 
                { "Test", "Тестирование" }, 
                { "Import", "Импортирование" }, 
                { "New", "Добавление" }, 
                { "Join", "Объединение" }, 
                { "Split", "Разделение" }, 
                { "Export", "Экспорт" } 
            };
    } // конец Constants
} // конец NortaVio.DSS.PowerShell.Common.CmdLets
