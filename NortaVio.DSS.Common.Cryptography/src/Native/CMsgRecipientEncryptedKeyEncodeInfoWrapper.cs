/*
 * Describes one recipient entry of a key-agreement recipient: a public key and a CertId. It is
 * either built from managed values or read from an unmanaged
 * CMSG_RECIPIENT_ENCRYPTED_KEY_ENCODE_INFO, in which case the key bytes are copied into a new
 * managed array. MarshalStructure copies the key into an unmanaged block referenced by
 * RecipientPublicKey and marshals the CertId inline; Dispose frees the block and the CertId
 * wrapper. CMsgKeyAgreeRecipientEncodeInfoWrapper builds these from its pointer array and stores
 * each behind a pointer.
 */
using System;
using System.Runtime.InteropServices;
using NortaVio.DSS.Common.Utils.Native;

namespace NortaVio.DSS.Common.Cryptography.Native
{
	/// <summary>Обертка для cryptoAPI структуры CMSG_RECIPIENT_ENCRYPTED_KEY_ENCODE_INFO</summary>
	/// <remarks>В моем проекте реализованы обертки только для тех структур cryptoAPI, которые непосредственно
	///  используются. Для остальных - есть реализации в сборке corlib.</remarks>
	public sealed class CMsgRecipientEncryptedKeyEncodeInfoWrapper : QSMarshalDisposer<CMSG_RECIPIENT_ENCRYPTED_KEY_ENCODE_INFO>
	{
		#region properties
		private byte[] recipientPublicKey;
		private HGlobalSafeHandle recipientPublicKeyPtr;
		private CertIdWrapper recipientId;

		/// <summary>
		/// Байты открытого ключа получателя. 0 – для индивидуальных получателей, которые не должны иметь
		/// возможность декодировать любого другого получателя
		/// </summary>
		public byte[] RecipientPublicKey { get { return recipientPublicKey; } }

		/// <summary>Информация о получателе для указанного ключа.</summary>
		public CertIdWrapper RecipientId { get { return recipientId; } }
		#endregion

		#region construction
		/// <summary>Создает экземпляр по переданным аргументам</summary>
		public CMsgRecipientEncryptedKeyEncodeInfoWrapper(byte[] recipientPublicKey,
                                                          CertIdWrapper recipientId)
        {
            // An empty array is rejected like null, so a value built here always has key bytes to
            // marshal.
            if (recipientPublicKey == null || recipientPublicKey.Length == 0)
			{
                throw new ArgumentNullException(nameof(recipientPublicKey));
            }

            this.recipientPublicKey = recipientPublicKey;
            this.recipientId = recipientId ?? throw new ArgumentNullException(nameof(recipientId));
        }

        public CMsgRecipientEncryptedKeyEncodeInfoWrapper(IntPtr recipientEncryptedKeyEncodePtr)
        {
            if (recipientEncryptedKeyEncodePtr == IntPtr.Zero)
            {
                throw new ArgumentNullException(nameof(recipientEncryptedKeyEncodePtr));
            }

            CMSG_RECIPIENT_ENCRYPTED_KEY_ENCODE_INFO encodeInfo
                = Marshal.PtrToStructure<CMSG_RECIPIENT_ENCRYPTED_KEY_ENCODE_INFO>(recipientEncryptedKeyEncodePtr);

            // When cbData is zero the key stays null; otherwise, for example, cbData 65 gives a
            // 65-byte array filled from pbData.
            if (encodeInfo.RecipientPublicKey.cbData > 0)
            {
                this.recipientPublicKey = new byte[encodeInfo.RecipientPublicKey.cbData];
                Marshal.Copy(encodeInfo.RecipientPublicKey.pbData, recipientPublicKey, 0, recipientPublicKey.Length);
            }

            this.recipientId = new CertIdWrapper(encodeInfo.RecipientId);
		}
		#endregion

		#region methods
		/// <summary>Маршализует структуру вызывающие классы для вызова API</summary>
		public override CMSG_RECIPIENT_ENCRYPTED_KEY_ENCODE_INFO MarshalStructure()
        {
            CMSG_RECIPIENT_ENCRYPTED_KEY_ENCODE_INFO result = new CMSG_RECIPIENT_ENCRYPTED_KEY_ENCODE_INFO();

            result.cbSize = (uint)this.GetSize();
            result.RecipientId = recipientId.MarshalStructure();

            result.RecipientPublicKey = new CRYPT_BIT_BLOB();
            // The block is exactly as long as the key, so cbData matches the byte count: a 65-byte
            // key yields cbData 65. The fresh CRYPT_BIT_BLOB leaves cUnusedBits at 0, meaning
            // every bit of the last byte counts.
            recipientPublicKeyPtr = new HGlobalSafeHandle(recipientPublicKey.Length);
            Marshal.Copy(recipientPublicKey, 0, (IntPtr)recipientPublicKeyPtr, recipientPublicKey.Length);
            result.RecipientPublicKey.cbData = (uint)recipientPublicKey.Length;
            result.RecipientPublicKey.pbData = (IntPtr)recipientPublicKeyPtr;

            return result;
        }

        /// <summary>
        /// recipientPublicKeyPtr is null until MarshalStructure has run, hence the check.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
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
