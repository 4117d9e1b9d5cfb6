/*
 * Builds and parses PKCS#10 certificate requests through CryptoAPI. To build a request,
 * CreatePkcs10Request exports the public key of a provider key and feeds the subject, key usage,
 * subject key identifier, template or type extension, extra Extensions and NamedValues into
 * Pkcs10CertificateRequestEncoder. It then passes the encoded body to SignAndEncode, which signs
 * it with the same provider key and wraps body, algorithm and signature into the final encoding.
 * The byte-array constructor goes the other way: Initialize decodes a signed request and fills
 * SubjectName, PublicKey and SubjectKeyIdentifierExtension from it. A set template extension
 * suppresses the type extension, and entries of Extensions with certain OIDs are filtered out.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;
using NortaVio.DSS.Common.Cryptography.Interfaces;
using NortaVio.DSS.Common.Cryptography.Native;
using NortaVio.DSS.Common.Utils.Native;
using PublicKey = System.Security.Cryptography.X509Certificates.PublicKey;

namespace NortaVio.DSS.Common.Cryptography.Pkcs
{
    public class Pkcs10CertificateRequest
    {
        private string certTemplate;
        private X509EnrollCertTypeExtension certTypeExtension;
        private X509CertificateTemplateExtension certTemplateExtension;

        public X509ExtensionCollection Extensions{get; set;} = new X509ExtensionCollection();

        public NameValueCollection NamedValues { get; set; } = new NameValueCollection();

        public Pkcs10CertificateRequest()
        {
            EncipherOnly = false;
            SignatureKey = false;
        }

        /// <summary>
        /// RawData keeps the input as Base64. Only SubjectName, PublicKey and
        /// SubjectKeyIdentifierExtension are filled from the decoded request; all other properties
        /// keep their defaults.
        /// </summary>
        public Pkcs10CertificateRequest(byte[] encodedRequest)
        {
            RawData = Convert.ToBase64String(encodedRequest);
            Initialize(encodedRequest);
        }

        public string RawData { get; private set; }

        public X500DistinguishedName SubjectName { get; set; }

        public PublicKey PublicKey { get; set; }

        /// <summary>
        /// When this is null, CreatePkcs10Request derives the flags from SignatureKey and
        /// EncipherOnly.
        /// </summary>
        public X509KeyUsageFlags? KeyUsage { get; set; }

        public string CertTemplate
        {
            get { return certTemplate; }
            // Setting a template name also replaces CertTypeExtension with a type extension built
            // from that name. A later assignment to CertTypeExtension overrides it, and the
            // reverse is also true.
            set
            {
                certTemplate = value ?? throw new ArgumentNullException("value");
                certTypeExtension = new X509EnrollCertTypeExtension(value, false);
            }
        }

        public X509EnrollCertTypeExtension CertTypeExtension
        {
            get { return certTypeExtension; }
            set { certTypeExtension = value ?? throw new ArgumentNullException("value"); }
        }

        public X509CertificateTemplateExtension CertTemplateExtension
        {
            get { return certTemplateExtension; }
            set { certTemplateExtension = value ?? throw new ArgumentNullException("value"); }
        }

        public X509SubjectKeyIdentifierExtension SubjectKeyIdentifierExtension { get; set; }

        public bool ExistingKey { get; set; }

        public string ProviderName { get; set; }

        public int? ProviderType { get; set; }

        public string HashAlgorithm { get; set; }

        public bool SignatureKey { get; set; }

        public bool EncipherOnly { get; set; }
        
        public byte[] CreatePkcs10Request(IDSSPrivateKey privateKey)
        {
            return CreatePkcs10Request(privateKey.NortaViovider.Handle, privateKey.KeySpec, privateKey.NortaViovider.Type);
        }

        public byte[] CreatePkcs10Request(SafeCryptProviderHandle providerHandle, uint keySpec, uint providerType)
        {
            // The exported key is also stored in PublicKey, so the instance reflects the key last
            // used to create a request.
            var publicKey = NativeMethods.ExportPublicKey(providerHandle, keySpec);
            PublicKey = publicKey;

            // A generated identifier is stored on the instance, so a later call with another key
            // keeps the old identifier unless the property is set back to null.
            if (SubjectKeyIdentifierExtension == null)
            {
                SubjectKeyIdentifierExtension = new X509SubjectKeyIdentifierExtension(publicKey, false);
            }

            var encoder = new Pkcs10CertificateRequestEncoder();
            encoder.Subject = SubjectName;
            encoder.PublicKey = publicKey;

            // Example: with KeyUsage null, SignatureKey false and EncipherOnly true, the request
            // gets DataEncipherment | KeyEncipherment.
            var keyUsageFlags = KeyUsage ?? GetKeyUsage(SignatureKey, EncipherOnly);
            encoder.AddExtension(new X509KeyUsageExtension(keyUsageFlags, false));
            encoder.AddExtension(SubjectKeyIdentifierExtension);
            
            // The template extension takes precedence; the type extension is added only when no
            // template extension is set.
            if (CertTemplateExtension != null)
            {
                encoder.AddExtension(CertTemplateExtension);
            }
            else if (CertTypeExtension != null)
            {
                encoder.AddExtension(CertTypeExtension);
            }

            var enumerator = Extensions.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var extension = enumerator.Current;
                // Entries with these two OIDs are never copied from Extensions, whatever their
                // content.
                if (extension.Oid.Value != "2.5.29.15" && extension.Oid.Value != "2.5.29.14")
                {
                    // Template-OID and type-OID entries in Extensions are dropped when the
                    // matching property is set. When both properties are set, the type extension
                    // appears neither from the property nor from Extensions.
                    if (extension.Oid.Value == "1.3.6.1.4.1.311.21.7" && CertTemplateExtension != null)
                    {
                        continue;
                    }

                    if (extension.Oid.Value == "1.3.6.1.4.1.311.20.2" && CertTypeExtension != null)
                    {
                        continue;
                    }

                    encoder.AddExtension(extension);
                }
            }

            if (NamedValues != null)
            {
                // The NameValueCollection indexer joins multiple values under one key with commas,
                // so each key is added once with a single string.
                foreach (var key in NamedValues.Keys)
                {
                    encoder.AddNamedValue((string)key, NamedValues[(string)key]);
                }
            }
            
            // The encoder's output is the unsigned request body that SignAndEncode signs.
            return SignAndEncode(encoder.Encode(), providerHandle, keySpec, providerType);
        }

        internal void Initialize(byte[] encodedRequest)
        {
            // Each decode is called twice: first with an invalid handle to get the needed size in
            // cb, then with a buffer of that size. The single cb is overwritten by each size
            // query.
            uint cb = 0;

            if (!NativeMethods.CryptDecodeObjectEx(1u, 1u,
                encodedRequest, (uint)encodedRequest.Length, 0, new IntPtr(0), HGlobalSafeHandle.InvalidHandle, ref cb))
            {
                throw new Win32Exception();
            }

            // The outer decode yields the signed wrapper. Its ToBeSigned bytes are copied out
            // while the decode buffer is still alive, because the buffer is freed when the using
            // block ends.
            byte[] toBeSigned;
            using (var pSignedCert = new HGlobalSafeHandle((Int32)cb))
            {
                if (!NativeMethods.CryptDecodeObjectEx(1u, 1u,
                    encodedRequest, (uint)encodedRequest.Length, 0, new IntPtr(0), pSignedCert, ref cb))
                {
                    throw new Win32Exception();
                }

                var signedContentInfo = (CERT_SIGNED_CONTENT_INFO)System.Runtime.InteropServices.Marshal.PtrToStructure(pSignedCert, typeof(CERT_SIGNED_CONTENT_INFO));
                // The checked cast throws OverflowException if the length does not fit in an int.
                var tbsCount = checked((int)signedContentInfo.ToBeSigned.cbData);
                toBeSigned = new byte[tbsCount];
                System.Runtime.InteropServices.Marshal.Copy(signedContentInfo.ToBeSigned.pbData, toBeSigned, 0, tbsCount);
            }

            if (!NativeMethods.CryptDecodeObjectEx(1u, 4u,
                toBeSigned, (uint)toBeSigned.Length, 0, new IntPtr(0), HGlobalSafeHandle.InvalidHandle, ref cb))
            {
                throw new Win32Exception();
            }

            using (var handle = new HGlobalSafeHandle((Int32)cb))
            {
                if (!NativeMethods.CryptDecodeObjectEx(1u, 4u,
                    toBeSigned, (uint)toBeSigned.Length, 0, new IntPtr(0), handle, ref cb))
                {
                    throw new Win32Exception();
                }

                // The subject, the algorithm parameters and the key bytes are all copied into
                // managed arrays before the handle is freed at the end of this block.
                var certRequestInfo = System.Runtime.InteropServices.Marshal.PtrToStructure<CERT_REQUEST_INFO>(handle);

                var subjectBytes = new byte[certRequestInfo.Subject.cbData];
                System.Runtime.InteropServices.Marshal.Copy(certRequestInfo.Subject.pbData, subjectBytes, 0, subjectBytes.Length);
                SubjectName = new X500DistinguishedName(subjectBytes);

                var pbszObjId = certRequestInfo.SubjectPublicKeyInfo.Algorithm.pszObjId;
                var parameters = new byte[certRequestInfo.SubjectPublicKeyInfo.Algorithm.Parameters.cbData];
                System.Runtime.InteropServices.Marshal.Copy(certRequestInfo.SubjectPublicKeyInfo.Algorithm.Parameters.pbData, parameters, 0, parameters.Length);

                var publicKeyBytes = new byte[certRequestInfo.SubjectPublicKeyInfo.PublicKey.cbData];
                System.Runtime.InteropServices.Marshal.Copy(certRequestInfo.SubjectPublicKeyInfo.PublicKey.pbData, publicKeyBytes, 0, publicKeyBytes.Length);

                // The algorithm OID serves both as the PublicKey's OID and as the OID of the
                // encoded parameters and key value.
                PublicKey = new PublicKey(new Oid(pbszObjId), new AsnEncodedData(pbszObjId, parameters), new AsnEncodedData(pbszObjId, publicKeyBytes));
                // The identifier is computed with SHA-1 over the decoded key.
                SubjectKeyIdentifierExtension = new X509SubjectKeyIdentifierExtension(PublicKey, X509SubjectKeyIdentifierHashAlgorithm.Sha1, false);
            }
        }

        private static X509KeyUsageFlags GetKeyUsage(bool keySignature, bool encipherOnly)
        {
            // SignatureKey wins over EncipherOnly: when it is true, the result is NonRepudiation |
            // DigitalSignature whatever EncipherOnly is. When both are false, all four flags are
            // set.
            if (keySignature)
            {
                return X509KeyUsageFlags.NonRepudiation | X509KeyUsageFlags.DigitalSignature;
            }

            return encipherOnly
                ? X509KeyUsageFlags.DataEncipherment | X509KeyUsageFlags.KeyEncipherment
                : X509KeyUsageFlags.DataEncipherment | X509KeyUsageFlags.KeyEncipherment | X509KeyUsageFlags.NonRepudiation | X509KeyUsageFlags.DigitalSignature;
        }

        private static byte[] SignAndEncode(byte[] encodedToBeSigned, SafeCryptProviderHandle providerHandle, uint keySpec, uint providerType)
        {
            if (encodedToBeSigned == null)
            {
                throw new ArgumentNullException("encodedToBeSigned");
            }

            string algorithmOid = string.Empty;
            // Each supported provider type maps to one fixed signature algorithm OID, so the
            // algorithm depends only on providerType. Any other type throws before anything is
            // signed.
            switch (providerType)
            {
                case 75:
                    algorithmOid = "1.2.643.2.2.3";
                    break;
                case 80:                    
                    algorithmOid = "1.2.643.7.1.1.3.2";
                    break;
                case 81:                    
                    algorithmOid = "1.2.643.7.1.1.3.3";                    
                    break;
                case 1:                    
                    algorithmOid = "1.2.840.113549.1.1.5";
                    break;
                case 16:
                    algorithmOid = "1.2.840.10045.4.3.2";
                    break;
                case 24:                    
                    algorithmOid = "1.2.840.113549.1.1.11";
                    break;
                default:                    
                    throw new Exception($"Тип провайдера [{providerType}] не поддерживается ");
            }

            var signAlgorithm = new AlgorithmIdentifier(new Oid(algorithmOid));
            // Only the OID is set in the native identifier; its parameters are left unset.
            var cryptSignatureAlgorithm = new CRYPT_ALGORITHM_IDENTIFIER
            {
                pszObjId = signAlgorithm.Oid.Value
            };
            
            // This uses the same two-call pattern. The first CryptSignCertificate call passes no
            // output buffer and receives the signature size; the second writes the signature into
            // the array named toBeSigned.
            var bytesNeeded = 0U;
            if (!NativeMethods.CryptSignCertificate(providerHandle, keySpec, 0x00010001u, encodedToBeSigned, (uint)encodedToBeSigned.Length,
                ref cryptSignatureAlgorithm, new IntPtr(0), new IntPtr(0), ref bytesNeeded))
            {
                throw new CryptographicException(System.Runtime.InteropServices.Marshal.GetLastWin32Error());
            }

            var toBeSigned = new byte[bytesNeeded];
            if (!NativeMethods.CryptSignCertificate(providerHandle, keySpec, 0x00010001u, encodedToBeSigned, (uint)encodedToBeSigned.Length,
                ref cryptSignatureAlgorithm, new IntPtr(0), toBeSigned, ref bytesNeeded))
            {
                throw new CryptographicException(System.Runtime.InteropServices.Marshal.GetLastWin32Error());
            }

            // The body, algorithm and signature are assembled into a signed content structure,
            // which is marshaled into unmanaged memory sized by GetSize. That structure is then
            // encoded into the returned bytes, and both wrappers are disposed afterwards.
            using (var cert = new CertSignedContentInfoWrapper(new CryptAlgorithmIdentifierWrapper(signAlgorithm.Oid.Value), encodedToBeSigned, toBeSigned))
            using (var handle = new HGlobalSafeHandle(cert.GetSize()))
            {
                System.Runtime.InteropServices.Marshal.StructureToPtr(cert.MarshalStructure(), handle, false);

                byte[] encode;
                if (!NativeMethods.EncodeObjectSafe(1u, handle, out encode))
                {
                    throw new Win32Exception();
                }
                
                return encode;
            }
        }
    }
}
