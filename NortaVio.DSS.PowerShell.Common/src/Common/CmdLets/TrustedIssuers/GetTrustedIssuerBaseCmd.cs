/*
 * Returns trusted issuers: one looked up by name, one looked up by thumbprint, or the whole
 * collection when any other parameter set name is reported.
 */
using System.Management.Automation;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.WIF;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.TrustedIssuers
{
    public class GetTrustedIssuerBaseCmd : TrustedIssuerBaseCmd
    {
        [Parameter(Mandatory = false, HelpMessage = "Имя поставщика утверждений.", ParameterSetName = "ObjectNameOrIdParamSet")]
        [ValidateNotNullOrEmpty]
        [Alias("in")]
        public string IssuerName { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Отпечаток сертификата поставщика утверждений.", ParameterSetName = "ThumbprintParamSet")]
        [ValidateNotNullOrEmpty]
        [ValidateLength(40, 59)]
        [Alias("t")]

        public string Thumbprint { get; set; }

        protected override void ProcessRecordOverride()
        {
            switch (ParameterSetName)
            {
                case "ObjectNameOrIdParamSet":
                    // The base lookups throw InvalidOperationException when nothing matches, so
                    // these branches never write null.
                    WriteObject(SelectProviderByName(IssuerName));
                    break;

                case "ThumbprintParamSet":
                    WriteObject(SelectProviderByThumbprint(Thumbprint));
                    break;

                default:
                    // Passing true enumerates the collection, so each issuer becomes its own
                    // pipeline object.
                    WriteObject((cfgMgr as IClaimsProviderTrustConfigurationProvider).TrustedIssuers, true);
                    break;
            }
        }
    }
}
