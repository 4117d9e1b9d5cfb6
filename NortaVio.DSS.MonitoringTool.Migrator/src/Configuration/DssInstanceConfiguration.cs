using NortaVio.DSS.Common;
using NortaVio.DSS.Common.Utils.RegistryManagers;
using NortaVio.DSS.Identity.Services.Managers;
using NortaVio.DSS.MonitoringTool;
using NortaVio.DSS.SignatureServer.Managers.Configuration;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.MonitoringTool.Configuration
{
    /// <summary>
    /// Конфигурация проверяемого экземпляра ДСС.
    /// </summary>
    [DataContract]
    public class DssInstanceConfiguration
    {
        /// <summary>
        /// Only members marked DataMember are serialized. Private fields are saved under their own
        /// names. The contract has no explicit Namespace, so it takes the CLR namespace. Renaming
        /// this field or moving the type stops saved files from loading.
        /// </summary>
        [DataMember(IsRequired = true)]
        private string testUserPassword;

        /// <summary>
        /// IsRequired only demands that the element be present; it may still be nil.
        /// Deserialization runs no constructors or field initializers, so the Tests getter guards
        /// against null.
        /// </summary>
        [DataMember(IsRequired = true)]
        private List<string> tests;

        /// <summary>
        /// Gets or sets имя приложения ДСС.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string DssName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether приложение ДСС активно и будет поддерживаться мастер страницей.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool Active { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether used DSS Display Name instead of Uri Path.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool UseDisplayNameAsUriPath { get; set; }

        /// <summary>
        /// Gets or sets имя пользователя, который использовался для аутентификации ДСС.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string TestUserName { get; set; }

        /// <summary>
        /// Gets or sets пароль пользователя, который использовался для аутентификации ДСС.
        /// Значение захищенное при помощи DPAPI.
        /// </summary>
        public string TestUserPassword 
        {
            get
            {
                // A null stored value is returned as null without reaching UnprotectString. Unlike
                // SmtpConfiguration.SmtpPassword, an empty string is not caught here.
                if (this.testUserPassword == null)
                {
                    return null;
                }
                return MonitoringHelper.UnprotectString(this.testUserPassword);
            }

            set 
            {
                // The field, not this property, is what gets saved. Callers see the plain value,
                // while saved data holds what ProtectString returned.
                this.testUserPassword = MonitoringHelper.ProtectString(value);
            }
        }

        /// <summary>
        /// Gets or sets имя сервера ДСС.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string DssHostName { get; set; }

        /// <summary>
        /// Gets or sets название службы сервера подписи на хосте SignServer.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string SsDisplayName { get; set; }

        /// <summary>
        /// Gets or sets название службы сервера токенов на хосте TokenServer.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string StsDisplayName { get; set; }

        /// <summary>
        /// Gets or sets название сервиса сервера подписи.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string SsServiceName { get; set; }

        /// <summary>
        /// Gets or sets название сервиса сервера токенов.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string StsServiceName { get; set; }

        /// <summary>
        /// Gets or sets название входной страницы клиента ДСС - FrontEnd.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string FrontendDisplayName { get; set; }

        /// <summary>
        /// Gets or sets название сервиса указанного в поле Endpoint при создании экземпляра.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string SsEndpoint { get; set; }

        /// <summary>
        /// Gets or sets название сервиса указанного в поле Endpoint при создании экземпляра.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string StsEndpoint { get; set; }

        /// <summary>
        /// Gets or sets значение указанное в поле AppliesTo.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string AppliesTo { get; set; }

        /// <summary>
        /// Gets or sets список тестов для ДСС.
        /// </summary>
        public List<string> Tests
        {
            get 
            {
                // Creates and keeps an empty list, so callers can add tests to the returned
                // instance after a null was deserialized or assigned.
                if (this.tests == null)
                {
                    this.tests = new List<string>(); 
                }
                return this.tests;
            }

            set 
            {
                this.tests = value;
            }
        }

        /// <summary>
        /// Возвращает адрес сервера подписи.
        /// </summary>
        /// <returns>Полный адрес сервера подписи.</returns>
        internal string GetAddress()
        {
            // Parts are joined verbatim with "/": host "h", display name "SS" and service "S.svc"
            // give "h/SS/S.svc". No scheme is added and no slashes are trimmed.
            if (this.UseDisplayNameAsUriPath)
            {
                return string.Concat(this.DssHostName, "/", this.SsDisplayName, "/", this.SsServiceName);
            }

            return GetAddressFromManager();
        }

        /// <summary>
        /// Возвращает адрес сервера токенов.
        /// </summary>
        /// <returns>Полный адрес сервера токенов.</returns>
        internal string GetStsAddress()
        {
            if (this.UseDisplayNameAsUriPath)
            {
                return string.Concat(this.DssHostName, "/", this.StsDisplayName, "/", this.StsServiceName);
            }

            return GetStsAddressFromManager();
        }

        internal string GetUserManagementAddress()
        {
            if (this.UseDisplayNameAsUriPath)
            {
                // Reuses the token server display name. The last segment is always
                // UserManagement.svc, not StsServiceName.
                return string.Concat(this.DssHostName, "/", this.StsDisplayName, "/UserManagement.svc"); 
            }

            return GetUserManagementAddressFromManager();
        }

        private string GetAddressFromManager()
        {
            // A new manager is created and initialized on every call. Only the middle segment
            // comes from its ApplicationName; the host and service parts still come from this
            // configuration.
            SignServerRegManager manager = new SignServerRegManager();
            manager.Init(this.SsDisplayName);
            return string.Concat(this.DssHostName, "/", manager.ApplicationName, "/", this.SsServiceName);
        }

        private string GetStsAddressFromManager()
        {
            StsRegistryManager manager = new StsRegistryManager();
            manager.Init(this.StsDisplayName);
            return string.Concat(this.DssHostName, "/", manager.ApplicationName, "/", this.StsServiceName);
        }

        private string GetUserManagementAddressFromManager()
        {
            StsRegistryManager manager = new StsRegistryManager();
            manager.Init(this.StsDisplayName);
            return string.Concat(this.DssHostName, "/", manager.ApplicationName, "/UserManagement.svc");
        }
    }
}
