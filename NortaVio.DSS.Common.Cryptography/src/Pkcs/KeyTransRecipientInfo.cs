/*
 * Exposes one key-transport recipient of an enveloped message. The recipient comes either from a
 * CERT_INFO (the Pkcs7KeyTransport subtype) or from a CMSG_KEY_TRANS_RECIPIENT_INFO (the
 * CmsKeyTransport subtype). Each constructor passes its struct to the base and then calls Reset,
 * which sets the version and clears the caches. The identifier, algorithm and encrypted-key
 * getters build their values on first use. They do this by casting CmsgRecipientInfo back to the
 * struct that matches SubType, and they keep the result.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using NortaVio.DSS.Common.Cryptography.Native;
using AlgorithmIdentifier = System.Security.Cryptography.Pkcs.AlgorithmIdentifier;

namespace NortaVio.DSS.Common.Cryptography.Pkcs
{
    public sealed class KeyTransRecipientInfo: RecipientInfo
    {
        private byte[] encryptedKey;
        private CryptAlgorithmIdentifier encryptionAlgorithm;
        private SubjectIdentifier recipientIdentifier;
        private int version;

        internal KeyTransRecipientInfo(CERT_INFO certInfo, uint index)
            :base(RecipientInfoType.KeyTransport, RecipientSubType.Pkcs7KeyTransport, certInfo, index)
        {
            // The version is 0 when the serial number has any non-zero byte and 2 otherwise: a
            // serial of 00 05 gives 0, while 00 00 or an empty serial gives 2.
            var version = 2;
            var serialNumber = new byte[certInfo.SerialNumber.cbData];
            System.Runtime.InteropServices.Marshal.Copy(certInfo.SerialNumber.pbData, serialNumber, 0, (int)certInfo.SerialNumber.cbData);
            if (serialNumber.Any(x => x != 0))
            {
                version = 0;
            }

            Reset(version);
        }

        internal KeyTransRecipientInfo(CMSG_KEY_TRANS_RECIPIENT_INFO keyTrans, uint index)
            :base(RecipientInfoType.KeyTransport, RecipientSubType.CmsKeyTransport, keyTrans, index)
        {
            Reset((int)keyTrans.dwVersion);
        }

        public override int Version
        {
            get { return version; }
        }

        public override SubjectIdentifier RecipientIdentifier
        {
            get
            {
                if (recipientIdentifier == null)
                {
                    // Any subtype other than CmsKeyTransport is read as CERT_INFO.
                    if (SubType != RecipientSubType.CmsKeyTransport)
                    {
                        recipientIdentifier = new SubjectIdentifier((CERT_INFO)CmsgRecipientInfo);
                    }
                    else
                    {
                        recipientIdentifier = new SubjectIdentifier(((CMSG_KEY_TRANS_RECIPIENT_INFO)CmsgRecipientInfo).RecipientId);
                    }
                }

                return recipientIdentifier;
            }
        }

        public override CryptAlgorithmIdentifier KeyEncryptionAlgorithm
        {
            get
            {
                // For the CERT_INFO form, the certificate's SignatureAlgorithm field is used as
                // the key encryption algorithm.
                return encryptionAlgorithm
                       ?? (encryptionAlgorithm =
                               SubType != RecipientSubType.CmsKeyTransport
                               ? new CryptAlgorithmIdentifier(((CERT_INFO)CmsgRecipientInfo).SignatureAlgorithm)
                               : new CryptAlgorithmIdentifier(((CMSG_KEY_TRANS_RECIPIENT_INFO)CmsgRecipientInfo).KeyEncryptionAlgorithm)
                           );
            }
        }

        public override byte[] EncryptedKey
        {
            get
            {
                // Only the CMS form carries an encrypted key; for the other subtype, the empty
                // array from Reset is returned. An empty native blob leaves the cache empty, so
                // this check repeats on every call. The getter returns the cached array itself,
                // not a copy.
                if (encryptedKey.Length == 0 && SubType == RecipientSubType.CmsKeyTransport)
                {
                    var keyTrans = ((CMSG_KEY_TRANS_RECIPIENT_INFO)CmsgRecipientInfo);
                    if (keyTrans.EncryptedKey.cbData > 0)
                    {
                        encryptedKey = new byte[keyTrans.EncryptedKey.cbData];
                        System.Runtime.InteropServices.Marshal.Copy(keyTrans.EncryptedKey.pbData, encryptedKey, 0, encryptedKey.Length);
                    }
                }

                return encryptedKey;
            }
        }

        private void Reset(int ver)
        {
            version = ver;
            recipientIdentifier = null;
            encryptionAlgorithm = null;
            encryptedKey = new byte[0];
        }
    }
}
