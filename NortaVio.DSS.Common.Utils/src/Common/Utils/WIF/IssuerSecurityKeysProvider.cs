/*
 * Resolves signing keys and tokens of trusted issuers from a cache built once in the constructor.
 * The cache holds certificates found by thumbprint in the local machine stores, plus any
 * self-signing certificates given directly. Both resolve methods walk the key identifier clauses
 * in order; for each clause they try a key identifier match on the cached tokens before a
 * thumbprint match on the clause Id.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.IdentityModel.Tokens;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace NortaVio.DSS.Common.Utils.WIF
{
    public class IssuerSecurityKeysProvider
    {
        /// <summary>
        /// Keeps the thumbprint beside the token so lookups need not read the certificate, and
        /// records whether the key may be shared between threads.
        /// </summary>
        private class X509TokenCacheEntry
        {
            public X509SecurityToken Token { get; set; }
            public string Thumbprint { get; set; }

            public bool AllowMultiThreadVerification { get; set; }
        }

        private readonly IList<X509TokenCacheEntry> x509Tokens;

        public IssuerSecurityKeysProvider(IDictionary<string, IList<string>> claimsProviderTrust)
            : this(null, claimsProviderTrust)
        {

        }

        /// <summary>
        /// Only the dictionary values, the thumbprint lists, are used, and its keys are ignored. A
        /// null certificate collection, as passed by the other constructor, simply adds nothing.
        /// </summary>
        public IssuerSecurityKeysProvider(ICollection<X509Certificate2> selfSigningCertificates, IDictionary<string, IList<string>> claimsProviderTrust)
        {
            if (claimsProviderTrust == null)
                throw new ArgumentNullException("claimsProviderTrust");

            x509Tokens = GetIssuerToken(claimsProviderTrust);

            if (selfSigningCertificates != null && selfSigningCertificates.Count > 0)
            {
                foreach (var selfSigningCertificate in selfSigningCertificates)
                {
                    // A self-signing certificate is added only when no cached entry already has
                    // the same thumbprint, so a certificate found in a store keeps its store
                    // entry.
                    if (x509Tokens.All(t => t.Thumbprint != selfSigningCertificate.Thumbprint))
                    {
                        x509Tokens.Add(new X509TokenCacheEntry
                        {
                            Token = new X509SecurityToken(selfSigningCertificate),
                            Thumbprint = selfSigningCertificate.Thumbprint,
                            AllowMultiThreadVerification = selfSigningCertificate.PublicKey.Key is RSA
                        });
                    }
                }
            }
        }

        public virtual SecurityKey ResolveIssuerSigningKey(
            string token,
            SecurityToken securityToken,
            SecurityKeyIdentifier keyIdentifier)
        {
            foreach (var keyIdentifierClause in keyIdentifier)
            {
                // try to match Ski/Sti based
                var token2 = x509Tokens.FirstOrDefault(t => t.Token.MatchesKeyIdentifierClause(keyIdentifierClause));

                // if not, try thumbprint
                if (token2 == null)
                {
                    token2 = x509Tokens.FirstOrDefault(t => t.Thumbprint != null && t.Thumbprint.Equals(keyIdentifierClause.Id, StringComparison.OrdinalIgnoreCase));
                }

                if (token2 != null)
                {
                    // RSA keys are returned as cached. For other key types, each call gets the key
                    // of a fresh token built from the same certificate.
                    if (token2.AllowMultiThreadVerification)
                    {
                        return token2.Token.SecurityKeys[0];
                    }
                    else
                    {
                        // additionally wrap security keys so that they are not shared among threads
                        // https://github.com/dotnet/wcf/issues/2730
                        return new X509SecurityToken(token2.Token.Certificate).SecurityKeys[0];
                    }
                }
            }

            // Reached when no clause matches any cached entry, including when keyIdentifier has no
            // clauses.
            return null;
        }

        public virtual SecurityToken ResolveIssuerSecurityToken(
           string token,
           SecurityToken securityToken,
           SecurityKeyIdentifier keyIdentifier)
        {
            X509TokenCacheEntry token2 = null;

            // Returns the cached token for the first clause matched by either test, or null if
            // none matches. Unlike key resolution, the cached token is shared whatever its key
            // type.
            foreach (var keyIdentifierClause in keyIdentifier)
            {
                // try to match Ski/Sti based
                token2 = x509Tokens.FirstOrDefault(t => t.Token.MatchesKeyIdentifierClause(keyIdentifierClause));

                // if not, try thumbprint
                if (token2 == null)
                {
                    token2 = x509Tokens.FirstOrDefault(t => t.Thumbprint != null && t.Thumbprint.Equals(keyIdentifierClause.Id, StringComparison.OrdinalIgnoreCase));

                    if (token2 != null) return token2.Token;
                }

                if (token2 != null) break;
            }

            if (token2 == null) return null;
            return token2.Token;
        }

        private static IList<X509TokenCacheEntry> GetIssuerToken(IDictionary<string, IList<string>> claimsProviderTrust)
        {
            var result = new List<X509TokenCacheEntry>();
            // Each thumbprint is searched in TrustedPeople, then Root, then My, all under the
            // local machine, stopping at the first store that has it. With validOnly set to false,
            // certificates are found without checking their validity.
            var tpStore = new X509Store(StoreName.TrustedPeople, StoreLocation.LocalMachine);
            var rootStore = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
            var myStore = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            tpStore.Open(OpenFlags.ReadOnly);
            rootStore.Open(OpenFlags.ReadOnly);
            myStore.Open(OpenFlags.ReadOnly);
            try
            {
                foreach (var x509Thumbprints in claimsProviderTrust.Values)
                {
                    foreach (var x509Thumbprint in x509Thumbprints)
                    {
                        var cert = tpStore.Certificates.Find(X509FindType.FindByThumbprint, x509Thumbprint, false);
                        if (cert.Count == 0)
                            cert = rootStore.Certificates.Find(X509FindType.FindByThumbprint, x509Thumbprint, false);
                        if (cert.Count == 0)
                            cert = myStore.Certificates.Find(X509FindType.FindByThumbprint, x509Thumbprint, false);

                        // Thumbprints not found in any store are skipped without error. A
                        // thumbprint listed under several keys is cached once per listing, and
                        // lookups return the first copy.
                        if (cert.Count > 0)
                        {
                            result.Add(new X509TokenCacheEntry
                            {
                                Thumbprint = cert[0].Thumbprint,
                                Token = new X509SecurityToken(cert[0]),
                                AllowMultiThreadVerification = cert[0].PublicKey.Key is RSA
                            });
                        }
                    }
                }
            }
            finally
            {
                // The stores are closed even if a lookup throws.
                tpStore.Close();
                rootStore.Close();
                myStore.Close();
            }

            return result;
        }
    }
}
