/*
 * Adds a new, enabled trusted claims provider to the instance configuration. The issuer is
 * rejected with ArgumentException if an existing entry has the same name or the same normalized
 * thumbprint, both compared without regard to case. Only after both checks pass is the entry added
 * to the collection. The configuration is then saved and the added object is written to the
 * pipeline.
 */
using System;
using System.Linq;
using System.Management.Automation;
using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.WIF;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.TrustedIssuers
{
    public class AddTrustedIssuerBaseCmd : TrustedIssuerBaseCmd
    {
        [Parameter(Mandatory = true, HelpMessage = "Имя поставщика утверждений")]
        [ValidateNotNullOrEmpty]
        public string IssuerName { get; set; }

        [Parameter(Mandatory = true, HelpMessage = "Отпечаток сертификата поставщика утверждений")]
        [ValidateNotNullOrEmpty]
        [ValidateLength(40, 59)]
        public string Thumbprint { get; set; }

        protected override void ProcessRecordOverride()
        {
            var trustedIssuer = new DssClaimsProviderTrust
            {
                IssuerName = IssuerName,
                Thumbprint = Utility.NormalizeThumbprint(Thumbprint),
                Enabled = true
            };

            // The name is compared as typed; only the thumbprint goes through normalization.
            if ((cfgMgr as IClaimsProviderTrustConfigurationProvider).TrustedIssuers.Any(x => x.IssuerName.Equals(IssuerName, StringComparison.InvariantCultureIgnoreCase)))
            {
                throw new ArgumentException($"Доверенный издатель с именем {IssuerName} уже добавлен в коллекцию");
            }

            if ((cfgMgr as IClaimsProviderTrustConfigurationProvider).TrustedIssuers.Any(x => x.Thumbprint.Equals(trustedIssuer.Thumbprint, StringComparison.InvariantCultureIgnoreCase)))
            {
                throw new ArgumentException($"Доверенный издатель с сертификатом {trustedIssuer.Thumbprint} уже добавлен в коллекцию");
            }

            (cfgMgr as IClaimsProviderTrustConfigurationProvider).TrustedIssuers.Add(trustedIssuer);
            // If saving fails, the entry has already been added to the in-memory collection. The
            // exception carries the manager's aggregated error text.
            if (!cfgMgr.SaveConfiguration())
            {
                throw new ConfigurationManagerException(cfgMgr.AggregatedErrorMessage, "Ошибка сохранения конфигурации.");
            }

            WriteObject(trustedIssuer);
        }
    }
}
