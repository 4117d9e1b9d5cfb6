/*
 * Removes one trusted issuer from the configuration, saves it, and writes out the removed entry.
 * The issuer is chosen either by name or by an issuer object piped in. The lookup goes through the
 * base class, so the object removed is the instance stored in the collection, not the piped one. A
 * missing issuer makes the lookup throw before anything changes.
 */
using System;
using System.Management.Automation;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.WIF;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.TrustedIssuers
{
    public class RemoveTrustedIssuerBaseCmd : TrustedIssuerBaseCmd
    {
        /// <summary>
        /// A piped object is matched only by its IssuerName; its other values do not take part.
        /// </summary>
        [Parameter(Mandatory = true, ParameterSetName = "InputObjectParamSet", Position = 0, ValueFromPipeline = true)]
        [ValidateNotNull]
        public DssClaimsProviderTrust TargetObject
        {
            // The value is stored in the base-class field targetObject.
            get => targetObject;
            set => targetObject = value;
        }

        [Parameter(Mandatory = true, HelpMessage = "Имя поставщика утверждений", ParameterSetName = ("ObjectNameOrIdParamSet"))]
        [ValidateNotNullOrEmpty]
        [Alias("in")]
        public string IssuerName { get; set; }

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

            // Remove receives the stored instance that the lookup returned, so false here means
            // the collection did not drop it.
            if (!(cfgMgr as IClaimsProviderTrustConfigurationProvider).TrustedIssuers.Remove(trustedIssuer))
            {
                throw new InvalidOperationException($"Доверенный издатель {trustedIssuer.IssuerName} не был удалён.");
            }

            // If saving fails, the entry is already gone from the in-memory collection.
            if (!cfgMgr.SaveConfiguration())
            {
                throw new ConfigurationManagerException(cfgMgr.AggregatedErrorMessage, "Ошибка сохранения конфигурации.");
            }

            WriteObject(trustedIssuer);
        }
    }
}
