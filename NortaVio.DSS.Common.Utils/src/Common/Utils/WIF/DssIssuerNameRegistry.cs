/*
 * Maps an incoming X.509 token to a configured issuer name by matching its certificate thumbprint,
 * ignoring case, against the trust collection.
 */
using NortaVio.DSS.Common.Utils.Properties;
using System;
using System.IdentityModel.Tokens;
using System.Linq;


namespace NortaVio.DSS.Common.Utils.WIF
{
	public class DssIssuerNameRegistry: IssuerNameRegistry
	{
        private readonly DssClaimsProviderTrustCollection issuerNameRegistry;
        public DssIssuerNameRegistry(DssClaimsProviderTrustCollection issuers)
        {
            issuerNameRegistry = issuers ?? throw new ArgumentNullException(nameof(issuers));
        }

        public override string GetIssuerName(SecurityToken securityToken)
        {
            var x509SecurityToken = securityToken as X509SecurityToken;
            // Tokens of any other type get no issuer name. The same null results when no entry
            // matches, and when several entries match, the first in collection order wins.
            if (x509SecurityToken == null)
                return null;

            var thumbprint = x509SecurityToken.Certificate.Thumbprint;

            return (from issuer in issuerNameRegistry
                    where String.Equals(issuer.Thumbprint, thumbprint, StringComparison.OrdinalIgnoreCase)
                    select issuer).ToList().FirstOrDefault()?.IssuerName;
        }
	}
}
