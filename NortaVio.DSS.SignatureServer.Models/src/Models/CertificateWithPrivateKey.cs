/*
 * Pairs a certificate record with its private key. A null certificate throws
 * ArgumentNullException, but a null key is accepted, so callers must check PrivateKey before using
 * it.
 */
using System;
using NortaVio.DSS.Common.Cryptography.Interfaces;

namespace NortaVio.DSS.SignatureServer.Models
{
    public class CertificateWithPrivateKey
    {
        public CertificateWithPrivateKey(Certificate cert, IDSSPrivateKey privateKey)
        {
            Certificate = cert ?? throw new ArgumentNullException("cert");
            PrivateKey = privateKey;
        }

        public IDSSPrivateKey PrivateKey { get; }

        public Certificate Certificate { get; }
    }
}
