/*
 * Describes an algorithm by its OID, a parameter blob and, for public keys, a key length, built
 * either from native CryptoAPI structures or from a default OID. Only the CERT_PUBLIC_KEY_INFO
 * constructor sets KeyLength, and it does so through Reset; the other two constructors leave
 * KeyLength at 0.
 */
using System;
using System.Security.Cryptography;
using NortaVio.DSS.Common.Cryptography.Native;

namespace NortaVio.DSS.Common.Cryptography.Pkcs
{
    public class CryptAlgorithmIdentifier
    {
        private const string DefaultAlgorithm = "1.2.840.113549.3.7";

        public CryptAlgorithmIdentifier()
        {
            pszObjId = DefaultAlgorithm;
            Oid = new Oid(pszObjId);
            // Uses an empty parameter blob with zero length.
            Parameters = new CryptoApiBlob(new CRYPTOAPI_BLOB { cbData = 0 });
        }

        private void Reset(Oid algOid, int keyLength, byte[] algParameters)
        {
            Oid = algOid;
            pszObjId = algOid.Value;
            KeyLength = keyLength;
            Parameters = new CryptoApiBlob(algParameters);
        }
        
        internal CryptAlgorithmIdentifier(CERT_PUBLIC_KEY_INFO keyInfo)
        {
            using (var pKeyInfo = new Utils.Native.HGlobalSafeHandle(System.Runtime.InteropServices.Marshal.SizeOf(typeof(CERT_PUBLIC_KEY_INFO))))
            {
                // CertGetPublicKeyLength takes a pointer, so the struct is first copied into
                // unmanaged memory; DestroyStructure then frees what StructureToPtr allocated for
                // its reference fields.
                System.Runtime.InteropServices.Marshal.StructureToPtr(keyInfo, pKeyInfo, false);
                var keyLength = (int)Native.NativeMethods.CertGetPublicKeyLength(0x00010001u, pKeyInfo);
                // The parameters are read through the pointers in the managed struct, not from the
                // marshaled buffer.
                var parameters = Native.NativeMethods.PtrToArray(keyInfo.Algorithm.Parameters.pbData, keyInfo.Algorithm.Parameters.cbData);
                System.Runtime.InteropServices.Marshal.DestroyStructure(pKeyInfo, typeof(CERT_PUBLIC_KEY_INFO));
                // The OID is resolved within the public key algorithm group.
                Reset(Oid.FromOidValue(keyInfo.Algorithm.pszObjId, OidGroup.PublicKeyAlgorithm), keyLength, parameters);
            }
        }

        public CryptAlgorithmIdentifier(CRYPT_ALGORITHM_IDENTIFIER cai)
        {
            pszObjId = cai.pszObjId;
            Oid = new Oid(pszObjId);
            Parameters = new CryptoApiBlob(cai.Parameters);
        }

        public string pszObjId { get; private set; }

        public CryptoApiBlob Parameters { get; private set; }

        public Oid Oid { get; private set; }

        public int KeyLength { get; private set; }
    }
}
