/*
 * Updates the WS-Federation settings selectively. Each of Issuer, Realm, HomeRealm and
 * RequireHttps is copied onto the configuration only when it is supplied, and the other settings
 * stay as they are. The base class loads the configuration, calls ApplyChanges, saves the result
 * and writes it out.
 */
using System.Management.Automation;
using NortaVio.DSS.Common.Utils.Configuration;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.WSFederation
{
    public class SetWsFederationConfigurationBaseCmd : WsFederationConfigurationBaseCmd
    {
        [Parameter(Mandatory = false, HelpMessage = "Адрес доверенного издателя")]
        [ValidateNotNullOrEmpty]
        public string Issuer { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Адрес Веб-интерфейса пользователя")]
        [ValidateNotNullOrEmpty]
        public string Realm { get; set; }

        /// <summary>
        /// Unlike Issuer and Realm, HomeRealm has no validation. An empty value is still skipped by
        /// ApplyChanges, so HomeRealm cannot be cleared with this cmdlet.
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Адрес службы маркеров безопасности")]
        public string HomeRealm { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Требуется ли защищённое соединение")]
        [ValidateNotNull]
        public bool? RequireHttps { get; set; }

        protected override void ApplyChanges(FederationConfiguration cfg)
        {
            if (!string.IsNullOrEmpty(Issuer))
            {
                cfg.Issuer = Issuer;
            }

            if (!string.IsNullOrEmpty(Realm))
            {
                cfg.Realm = Realm;
            }

            if (!string.IsNullOrEmpty(HomeRealm))
            {
                cfg.HomeRealm = HomeRealm;
            }

            // The type is nullable so that omitting the parameter keeps the stored value, while an
            // explicit $false sets it to false.
            if (RequireHttps.HasValue)
            {
                cfg.RequireHttps = RequireHttps.Value;
            }
        }
    }
}
