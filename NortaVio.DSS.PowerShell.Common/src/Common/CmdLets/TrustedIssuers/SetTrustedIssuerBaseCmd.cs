/*
 * Replaces the certificate thumbprint of an existing trusted issuer, found by name or by a piped
 * issuer object, and saves the configuration. The new thumbprint is normalized first. It is
 * rejected if any issuer, including the target itself, already uses it. Only then is the stored
 * entry changed, saved and written out.
 */
using System;
using System.Linq;
using System.Management.Automation;
using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.WIF;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.TrustedIssuers
{
    public class SetTrustedIssuerBaseCmd : TrustedIssuerBaseCmd
    {
        [Parameter(Mandatory = true, ParameterSetName = "InputObjectParamSet", Position = 0, ValueFromPipeline = true)]
        [ValidateNotNull]
        public DssClaimsProviderTrust TargetObject
        {
            get => targetObject;
            set => targetObject = value;
        }

        [Parameter(Mandatory = true, HelpMessage = "Имя поставщика утверждений", ParameterSetName = "ObjectNameOrIdParamSet")]
        [ValidateNotNullOrEmpty]
        [Alias("in")]
        public string IssuerName { get; set; }

        /// <summary>
        /// This parameter belongs to both parameter sets, so it can be combined with either way of
        /// choosing the issuer.
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Отпечаток сертификата поставщика утверждений")]
        [ValidateNotNullOrEmpty]
        [ValidateLength(40, 59)]
        [Alias("t")]
        public string NewThumbprint { get; set; }

        protected override void ProcessRecordOverride()
        {
            DssClaimsProviderTrust trustedIssuer = null;
            switch (ParameterSetName)
            {
                case "ObjectNameOrIdParamSet":
                    trustedIssuer = SelectProviderByName(IssuerName);
                    break;
                case "InputObjectParamSet":
                    trustedIssuer = SelectProviderByObject(TargetObject);
                    break;
                default:
                    throw new InvalidOperationException("Не задан доверенный издатель.");
            }

            // Without NewThumbprint the cmdlet only checks that the issuer exists: an unknown
            // issuer still makes the lookup throw, but nothing is saved or written.
            if (string.IsNullOrEmpty(NewThumbprint))
            {
                return;
            }

            // Normalizing overwrites the bound property, so the comparison, the assignment and the
            // error message all use the normalized form.
            NewThumbprint = Utility.NormalizeThumbprint(NewThumbprint);
            // The target is not excluded from this check, so setting an issuer's current
            // thumbprint again throws ArgumentException.
            if ((cfgMgr as IClaimsProviderTrustConfigurationProvider).TrustedIssuers.Any(x => x.Thumbprint.Equals(NewThumbprint, StringComparison.InvariantCultureIgnoreCase)))
            {
                throw new ArgumentException($"Доверенный издатель с сертификатом {NewThumbprint} уже добавлен в коллекцию");
            }

            // This changes the instance held in the collection, because the lookups return the
            // stored object rather than a copy they create.
            trustedIssuer.Thumbprint = NewThumbprint;

            // If saving fails, the in-memory entry already carries the new thumbprint.
            if (!cfgMgr.SaveConfiguration())
            {
                throw new ConfigurationManagerException(cfgMgr.AggregatedErrorMessage, "Ошибка сохранения конфигурации.");
            }

            WriteObject(trustedIssuer);
        }
    }
}
