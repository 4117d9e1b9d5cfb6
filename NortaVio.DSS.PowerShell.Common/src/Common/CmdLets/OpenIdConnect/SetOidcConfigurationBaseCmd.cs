/*
 * Overrides ApplyChanges to copy onto the stored configuration only the parameters given as
 * non-empty strings; anything omitted keeps its saved value. For example, passing only -Issuer
 * changes Issuer and leaves ClientId, ClientSecret and Realm as they were.
 */
using System.Management.Automation;

using NortaVio.DSS.Common.Utils.Configuration;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.OpenIdConnect
{
    /// <remarks/>
    public class SetOidcConfigurationBaseCmd : OidcConfigurationBaseCmd
    {
        /// <remarks/>
        [Parameter(Mandatory = false,
                   HelpMessage = "Идентификатор клиента")]
        [ValidateNotNullOrEmpty]
        public string ClientId { get; set; }

        /// <remarks/>
        [Parameter(Mandatory = false,
                   HelpMessage = "Аутентификационные данные клиента")]
        public string ClientSecret { get; set; }

        /// <remarks/>
        [Parameter(Mandatory = false,
                   HelpMessage = "Внешний адрес хоста")]
        [ValidateNotNullOrEmpty]
        public string Realm { get; set; }

        /// <remarks/>
        [Parameter(Mandatory = false,
                   HelpMessage = "Адрес доверенного издателя")]
        [ValidateNotNullOrEmpty]
        public string Issuer { get; set; }

        /// <remarks/>
        protected override void ApplyChanges(OidcConfiguration cfg)
        {
            if (!string.IsNullOrEmpty(ClientId))
            {
                cfg.ClientId = ClientId;
            }

            // ClientSecret has no ValidateNotNullOrEmpty, so an empty string is accepted at
            // binding but skipped here, and the stored secret cannot be cleared through this
            // command.
            if (!string.IsNullOrEmpty(ClientSecret))
            {
                cfg.ClientSecret = ClientSecret;
            }

            if (!string.IsNullOrEmpty(Realm))
            {
                cfg.Realm = Realm;
            }

            if (!string.IsNullOrEmpty(Issuer))
            {
                cfg.Issuer = Issuer;
            }
        }
    }
}
