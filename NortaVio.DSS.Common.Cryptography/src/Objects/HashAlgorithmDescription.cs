/*
 * Holds a fixed, read-only table of hash algorithm descriptions and looks one up by its numeric
 * algorithm identifier. Each entry ties that identifier to a name, a display name, an OID and the
 * digest and signature URIs used in XML signatures. The constructor and setters are internal, so
 * code outside the assembly can read entries but cannot create or change them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NortaVio.DSS.Common.Cryptography.Objects
{
    public static class HashAlgorithmDescriptionHelper
    {
        /// <summary>
        /// AsReadOnly wraps the list, so entries cannot be added or removed through this field.
        /// Order matters only because a lookup returns the first entry whose AlgId matches.
        /// </summary>
        private static IReadOnlyList<HashAlgorithmDescription> hashAlgorithms = new List<HashAlgorithmDescription>()
        {
            new HashAlgorithmDescription()
            {
                Name = "GOST R 34.11-94",
                DisplayName = "GOST3411",
                AlgId = 0x801E,
                OID = "1.2.643.2.2.9",
                Url = "urn:ietf:params:xml:ns:cpxmlsec:algorithms:gostr3411",
                SignatureUrl = "urn:ietf:params:xml:ns:cpxmlsec:algorithms:gostr34102001-gostr3411"
            },
            new HashAlgorithmDescription()
            {
                Name = "GR 34.11-2012 256",
                DisplayName = "GOST3411_2012_256",
                AlgId = 0x8021,
                OID = "1.2.643.7.1.1.2.2",
                Url = "urn:ietf:params:xml:ns:cpxmlsec:algorithms:gostr34112012-256",
                SignatureUrl = "urn:ietf:params:xml:ns:cpxmlsec:algorithms:gostr34102012-gostr34112012-256"
            },
            new HashAlgorithmDescription()
            {
                Name = "GR 34.11-2012 512",
                DisplayName = "GOST3411_2012_512",
                AlgId = 0x8022,
                OID = "1.2.643.7.1.1.2.3",
                Url = "urn:ietf:params:xml:ns:cpxmlsec:algorithms:gostr34112012-512",
                SignatureUrl = "urn:ietf:params:xml:ns:cpxmlsec:algorithms:gostr34102012-gostr34112012-512"
            },
            new HashAlgorithmDescription()
            {
                Name = "SHA1",
                DisplayName = "SHA-1",
                AlgId = 0x8004,
                OID = "1.2.840.113549.1.1.5",
                Url = "http://www.w3.org/2000/09/xmldsig#sha1",
                SignatureUrl = "http://www.w3.org/2000/09/xmldsig#rsa-sha1"
            },
            new HashAlgorithmDescription()
            {
                Name = "SHA256",
                DisplayName = "SHA-256",
                AlgId = 0x800C,
                OID = "1.2.840.113549.1.1.11",
                Url = "http://www.w3.org/2001/04/xmlenc#sha256",
                SignatureUrl = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256"
            },
            new HashAlgorithmDescription()
            {
                Name = "SHA384",
                DisplayName = "SHA-384",
                AlgId = 0x800D,
                OID = "1.2.840.113549.1.1.12",
                Url = "http://www.w3.org/2001/04/xmlenc#sha384",
                SignatureUrl = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha384"
            },
            new HashAlgorithmDescription()
            {
                Name = "SHA512",
                DisplayName = "SHA-512",
                AlgId = 0x800E,
                OID = "1.2.840.113549.1.1.13",
                Url = "http://www.w3.org/2001/04/xmlenc#sha512",
                SignatureUrl = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha512"
            }
        }.AsReadOnly();

        public static HashAlgorithmDescription GetDescriptionByAlgId(uint algId)
        {
            // Does a linear search over the entries. For example, 0x8021 (32801, the HASH value
            // GetAlgorithmForType returns for a PROV_GOST_2012_256 provider) yields the entry with
            // DisplayName GOST3411_2012_256. An identifier with no entry throws
            // NotSupportedException rather than returning null.
            return hashAlgorithms.FirstOrDefault(x => x.AlgId == algId)
                ?? throw new NotSupportedException($"Описание алгоритма хеширования с AlgId {algId} не найдено.");
        }
    }

    /// <summary>
    /// Plain data holder. Because the constructor and setters are internal, instances handed out by
    /// the helper cannot be altered by callers outside this assembly.
    /// </summary>
    public sealed class HashAlgorithmDescription
    {
        internal HashAlgorithmDescription()
        {
        }

        public string Name { get; internal set; }
        
        public string DisplayName { get; internal set; }

        public uint AlgId { get; internal set; }

        public string OID { get; internal set; }

        public string Url { get; internal set; }

        public string SignatureUrl { get; internal set; }
    }
}
