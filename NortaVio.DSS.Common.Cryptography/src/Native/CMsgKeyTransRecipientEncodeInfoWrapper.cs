using System;
using System.Runtime.InteropServices;
using NortaVio.DSS.Common.Utils.Native;

namespace NortaVio.DSS.Common.Cryptography.Native
{
	/// <summary>Обертка для cryptoAPI структуры CMSG_KEY_TRANS_RECIPIENT_ENCODE_INFO</summary>
	/// <remarks>В моем проекте реализованы обертки только для тех структур cryptoAPI, которые непосредственно
	///  используются. Для остальных - есть реализации в сборке corlib.</remarks>
	public sealed class CMsgKeyTransRecipientEncodeInfoWrapper : QSMarshalDisposer<CMSG_KEY_TRANS_RECIPIENT_ENCODE_INFO>
	{
		#region properties
		private CryptAlgorithmIdentifierWrapper keyEncryptionAlgorithm;
		private byte[] recipientPublicKey;
		private HGlobalSafeHandle recipientPublicKeyPtr;
		private CertIdWrapper recipientId;

		/// <summary>Алгоритм, который будет использоваться для шифрования ключа для получателя.</summary>
		public CryptAlgorithmIdentifierWrapper KeyEncryptionAlgorithm { get { return keyEncryptionAlgorithm; } }

		/// <summary>
		/// Открытый ключ получателя. Когда для этого параметра задается NULL, используется ключ открытого обмена,
		/// закодированный в сертификате получателя. Обратите внимание на то, что заданный в сертификате открытый ключ
		/// подписи не может использоваться для шифрования ключа. Этот параметр обеспечивает переопределение,
		/// позволяющее выполнить шифрование ключа с помощью открытого ключа обмена, а не открытого ключа подписи.
		/// </summary>
		public byte[] RecipientPublicKey { get { return recipientPublicKey; } }

		/// <summary>
		/// Структура, которая обеспечивает определение идентификатора, соответствующего открытому ключу получателя,
		/// который должен использоваться в структуре KeyTransRecipient внутри структуры EnvelopedData.
		/// </summary>
		public CertIdWrapper RecipientId { get { return recipientId; } }
		#endregion

		#region construction
		/// <summary>Создает экземпляр по переданным аргументам</summary>
		public CMsgKeyTransRecipientEncodeInfoWrapper(CryptAlgorithmIdentifierWrapper keyEncryptionAlgorithm,
                                          byte[] recipientPublicKey,
                                          CertIdWrapper recipientId)
        {
            // An empty key is rejected together with null, so MarshalStructure always copies at
            // least one byte.
            if(recipientPublicKey == null || recipientPublicKey.Length == 0)
			{
                throw new ArgumentNullException(nameof(recipientPublicKey));
            }

            this.keyEncryptionAlgorithm = keyEncryptionAlgorithm ?? throw new ArgumentNullException(nameof(keyEncryptionAlgorithm));
            this.recipientPublicKey = recipientPublicKey;
            this.recipientId = recipientId ?? throw new ArgumentNullException(nameof(recipientId));
        }
        #endregion

        #region methods
        public override CMSG_KEY_TRANS_RECIPIENT_ENCODE_INFO MarshalStructure()
        {
            CMSG_KEY_TRANS_RECIPIENT_ENCODE_INFO result = new CMSG_KEY_TRANS_RECIPIENT_ENCODE_INFO();

            result.cbSize = (uint)this.GetSize();

            // The nested algorithm and recipient id keep their own unmanaged data, which they
            // release in their own Dispose.
            result.KeyEncryptionAlgorithm = keyEncryptionAlgorithm.MarshalStructure();
            result.RecipientId = recipientId.MarshalStructure();

            result.RecipientPublicKey = new CRYPT_BIT_BLOB();
            // The key bytes get their own buffer, and RecipientPublicKey points into it until this
            // wrapper is disposed.
            recipientPublicKeyPtr = new HGlobalSafeHandle(recipientPublicKey.Length);
            Marshal.Copy(recipientPublicKey, 0, (IntPtr)recipientPublicKeyPtr, recipientPublicKey.Length);
            result.RecipientPublicKey.cbData = (uint)recipientPublicKey.Length;
            result.RecipientPublicKey.pbData = (IntPtr)recipientPublicKeyPtr;
            return result;
        }

        protected override void Dispose(bool disposing)
        {
            if (keyEncryptionAlgorithm != null)
            {
                keyEncryptionAlgorithm.Dispose();
            }

            if (recipientId != null)
            {
                recipientId.Dispose();
            }

            if (recipientPublicKeyPtr != null)
            {
                recipientPublicKeyPtr.Dispose();
            }
        }
        #endregion
    }
}
