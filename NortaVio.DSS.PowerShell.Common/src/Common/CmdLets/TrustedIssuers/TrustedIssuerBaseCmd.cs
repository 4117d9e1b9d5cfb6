/*
 * Base class for the trusted-issuer cmdlets. It fetches the instance configuration manager once in
 * BeginProcessingOverride and checks that the manager also exposes the claims-provider trust
 * collection. It also supplies lookups that return the stored DssClaimsProviderTrust entries.
 * Derived cmdlets depend on that setup having run before ProcessRecordOverride, because every
 * lookup and edit casts cfgMgr to IClaimsProviderTrustConfigurationProvider with "as". All lookups
 * compare without regard to case and throw instead of returning null.
 */
using System;
using System.Linq;
using System.Management.Automation;
using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.WIF;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.TrustedIssuers
{
    public class TrustedIssuerBaseCmd : PSCmdletBase
    {
        /// <summary>
        /// Set in BeginProcessingOverride. Derived cmdlets share it to read the trust collection
        /// and to call SaveConfiguration.
        /// </summary>
        internal IInstanceConfigurationManager cfgMgr;

        /// <summary>
        /// Backing store for the TargetObject parameter of the remove and set cmdlets.
        /// </summary>
        internal DssClaimsProviderTrust targetObject;

        protected override PsConfigurationType ConfigurationType => PsConfigurationType.TrustedIssuer;

        protected override void BeginProcessingOverride()
        {
            cfgMgr = GetManager<IInstanceConfigurationManager>();

            // Checked here so that the later uses of cfgMgr cannot fail with a null reference.
            if (cfgMgr == null)
            {
                throw new CustomFatalException(
                    "Сервис контейнер не содержит объект типа " + typeof(IInstanceConfigurationManager).Name + ".");
            }

            // The later "as" casts rely on this check; without it they would yield null and fail
            // when the collection is accessed.
            if (!(cfgMgr is IClaimsProviderTrustConfigurationProvider))
            {
                throw new CustomFatalException(string.Format("Менеджер конфигурации {0} не реализует интерфейс ",
                    cfgMgr.GetType()) + typeof(IClaimsProviderTrustConfigurationProvider).Name + ".");
            }
        }

        protected DssClaimsProviderTrust SelectProviderByObject(DssClaimsProviderTrust issuerObject)
        {
            if (issuerObject == null)
            {
                throw new ArgumentException("Не задан объект доверенного издателя", nameof(issuerObject));
            }

            // Matches on IssuerName only and returns the stored instance. The piped object's
            // thumbprint and other values play no part in the match.
            var result = (cfgMgr as IClaimsProviderTrustConfigurationProvider).TrustedIssuers.FirstOrDefault(x =>
                                 issuerObject.IssuerName.Equals(x.IssuerName, StringComparison.InvariantCultureIgnoreCase));
            
            if (result != null)
            {
                return result;
            }

            throw new InvalidOperationException(
                $"Предоставленный объект доверенного издателя с именем {issuerObject.IssuerName} не содержится в коллекции доверенных издателей");
        }

        protected DssClaimsProviderTrust SelectProviderByName(string issuerName)
        {
            // Null and empty names are rejected with ArgumentException before the collection is
            // searched.
            if (string.IsNullOrEmpty(issuerName))
            {
                throw new ArgumentException("Не задано имя доверенного издателя", nameof(issuerName));
            }

            var result = (cfgMgr as IClaimsProviderTrustConfigurationProvider).TrustedIssuers.FirstOrDefault(x =>
                issuerName.Equals(x.IssuerName, StringComparison.InvariantCultureIgnoreCase));

            if (result != null)
            {
                return result;
            }

            throw new InvalidOperationException($"Не удалось найти доверенного издателя по имени: {issuerName}");
        }

        protected DssClaimsProviderTrust SelectProviderByThumbprint(string thumbprint)
        {
            // There is no empty check here; the only caller shown passes the validated Thumbprint
            // parameter. Normalizing lets the lookup match entries stored by Add and Set, and the
            // error message shows the normalized value.
            thumbprint = Utility.NormalizeThumbprint(thumbprint);

            var result = (cfgMgr as IClaimsProviderTrustConfigurationProvider).TrustedIssuers.FirstOrDefault(x =>
                thumbprint.Equals(x.Thumbprint, StringComparison.InvariantCultureIgnoreCase));

            if (result != null)
            {
                return result;
            }

            throw new InvalidOperationException(
                $"Не удалось найти доверенного издателя по отпечатку сертификата: {thumbprint}");
        }
    }
}
