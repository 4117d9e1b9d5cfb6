/*
 * Describes one key-agreement recipient, either built from managed wrappers or read back from an
 * existing unmanaged CMSG_KEY_AGREE_RECIPIENT_ENCODE_INFO. Only the ephemeral-key choice is
 * handled: the pointer constructor, MarshalStructure and Dispose each throw
 * InvalidOperationException for any other. MarshalStructure allocates unmanaged blocks for the
 * ephemeral algorithm, for each encrypted-key structure and for the pointer array that references
 * them, and keeps every handle in a field for Dispose to free, so the returned structure is valid
 * only until then. CMsgRecipientEncodeInfoWrapper places this structure behind its pRecipientInfo
 * pointer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using NortaVio.DSS.Common.Cryptography.Properties;
using NortaVio.DSS.Common.Utils.Native;
using static NortaVio.DSS.Common.Cryptography.Native.NativeConstants;

namespace NortaVio.DSS.Common.Cryptography.Native
{
    public sealed class CMsgKeyAgreeRecipientEncodeInfoWrapper : QSMarshalDisposer<CMSG_KEY_AGREE_RECIPIENT_ENCODE_INFO>
    {
		#region properties
		private CryptAlgorithmIdentifierWrapper keyEncryptionAlgorithm;
		private KeyAgreeChoice keyChoice;
		private CryptAlgorithmIdentifierWrapper ephemeralAlgorithm;
		/// <summary>
		/// Holds the block that pEphemeralAlgorithmOrSenderId points to; null until
		/// MarshalStructure runs.
		/// </summary>
		private HGlobalSafeHandle ephemeralAlgorithmPtr;
		private List<CMsgRecipientEncryptedKeyEncodeInfoWrapper> recipientEncryptedKeys;
		/// <summary>
		/// One block per encrypted-key structure, in the same order as recipientEncryptedKeys.
		/// </summary>
		private List<HGlobalSafeHandle> recipientEncryptedKeysPtr;
		/// <summary>
		/// Array of IntPtr.Size-wide addresses of the blocks above, which rgpRecipientEncryptedKeys
		/// points to.
		/// </summary>
		private HGlobalSafeHandle recipientEncryptedKeysPtrPtr;

		/// <summary>Алгоритм, использованный для шифрования ключа для получателя.</summary>
		public CryptAlgorithmIdentifierWrapper KeyEncryptionAlgorithm { get { return keyEncryptionAlgorithm; } }
        
		/// <summary>Тип ключа согласования.</summary>
		public KeyAgreeChoice KeyChoice { get { return keyChoice; } }
           
        /// <summary>
        /// Используемый временный открытый ключ обмена отправителя. Состоит из структуры CRYPT_ALGORITHM_IDENTIFIER.
        /// </summary>
		public CryptAlgorithmIdentifierWrapper EphemeralAlgorithm { get { return ephemeralAlgorithm; } }
            
        /// <summary>Зашифрованные ключи для получателей.</summary>
		public List<CMsgRecipientEncryptedKeyEncodeInfoWrapper> RecipientEncryptedKeys { get { return recipientEncryptedKeys; } }
		#endregion


		#region construction
		/// <summary>Создает экземпляр по переданным аргументам</summary>
        public CMsgKeyAgreeRecipientEncodeInfoWrapper(CryptAlgorithmIdentifierWrapper keyEncryptionAlgorithm,
                                                      CryptAlgorithmIdentifierWrapper ephemeralAlgorithm,
                                                      List<CMsgRecipientEncryptedKeyEncodeInfoWrapper> recipientEncryptedKeys)
        {
            // An empty list is rejected like null, so a structure built this way always carries at
            // least one encrypted key.
            if (recipientEncryptedKeys == null || recipientEncryptedKeys.Count == 0)
			{
                throw new ArgumentNullException(nameof(recipientEncryptedKeys));
            }

            // This constructor always selects the ephemeral-key choice; there is no way to pass
            // another.
            this.keyChoice = KeyAgreeChoice.CMSG_KEY_AGREE_EPHEMERAL_KEY_CHOICE;

            this.keyEncryptionAlgorithm = keyEncryptionAlgorithm ?? throw new ArgumentNullException(nameof(keyEncryptionAlgorithm));
            this.ephemeralAlgorithm = ephemeralAlgorithm ?? throw new ArgumentNullException(nameof(ephemeralAlgorithm));
            this.recipientEncryptedKeys = recipientEncryptedKeys;
        }

        /// <summary>
        /// Reads an existing unmanaged structure; the key choice is checked first so that an
        /// unsupported choice fails before any member wrapper is created.
        /// </summary>
        public CMsgKeyAgreeRecipientEncodeInfoWrapper(IntPtr keyAgreeRecipientEncodeInfoPtr)
        {
            if (keyAgreeRecipientEncodeInfoPtr == IntPtr.Zero)
            {
                throw new ArgumentNullException(nameof(keyAgreeRecipientEncodeInfoPtr));
            }

            CMSG_KEY_AGREE_RECIPIENT_ENCODE_INFO keyAgreeRecipientEncodeInfo
                = Marshal.PtrToStructure<CMSG_KEY_AGREE_RECIPIENT_ENCODE_INFO>(keyAgreeRecipientEncodeInfoPtr);

            this.keyChoice = (KeyAgreeChoice)(uint)keyAgreeRecipientEncodeInfo.dwKeyChoice;
            if (keyChoice == KeyAgreeChoice.CMSG_KEY_AGREE_EPHEMERAL_KEY_CHOICE)
            {
                this.ephemeralAlgorithm = new CryptAlgorithmIdentifierWrapper(keyAgreeRecipientEncodeInfo.pEphemeralAlgorithmOrSenderId);
            }
            else
			{
                throw new InvalidOperationException(String.Format(
                           Resources.ErrMsgKeyChoiceTypeNotSupported, keyChoice.ToString(), nameof(CMSG_KEY_AGREE_RECIPIENT_ENCODE_INFO)));
            }

            this.keyEncryptionAlgorithm = new CryptAlgorithmIdentifierWrapper(keyAgreeRecipientEncodeInfo.KeyEncryptionAlgorithm);

			// When the count is zero, recipientEncryptedKeys is left null.
			if (keyAgreeRecipientEncodeInfo.cRecipientEncryptedKeys > 0)
			{
                this.recipientEncryptedKeys = new List<CMsgRecipientEncryptedKeyEncodeInfoWrapper>();
				IntPtr[] recipientEncryptedKeysPtrs = new IntPtr[keyAgreeRecipientEncodeInfo.cRecipientEncryptedKeys];
				// rgpRecipientEncryptedKeys is an array of pointers, not of structures: with two
				// keys in a 64-bit process this copies 16 bytes into two IntPtr entries, each then
				// read as its own structure.
				Marshal.Copy(keyAgreeRecipientEncodeInfo.rgpRecipientEncryptedKeys, recipientEncryptedKeysPtrs, 0, recipientEncryptedKeysPtrs.Length);
				foreach (IntPtr recipientEncryptedKeysPtr in recipientEncryptedKeysPtrs)
				{
                    CMsgRecipientEncryptedKeyEncodeInfoWrapper recipientEncryptedKey = new CMsgRecipientEncryptedKeyEncodeInfoWrapper(recipientEncryptedKeysPtr);
                    this.recipientEncryptedKeys.Add(recipientEncryptedKey);
                }
			}
		}
        #endregion

        #region methods
        public override CMSG_KEY_AGREE_RECIPIENT_ENCODE_INFO MarshalStructure()
        {
            CMSG_KEY_AGREE_RECIPIENT_ENCODE_INFO result = new CMSG_KEY_AGREE_RECIPIENT_ENCODE_INFO();

            result.cbSize = (uint)this.GetSize();
            result.dwKeyChoice = (uint)keyChoice;

            if (keyChoice == KeyAgreeChoice.CMSG_KEY_AGREE_EPHEMERAL_KEY_CHOICE)
            {
                // The ephemeral algorithm is referenced by pointer rather than stored inline, so
                // its structure gets its own block of GetSize bytes.
                var ephemeralAlgStruct = ephemeralAlgorithm.MarshalStructure();
                ephemeralAlgorithmPtr = new HGlobalSafeHandle(ephemeralAlgorithm.GetSize());
                Marshal.StructureToPtr(ephemeralAlgStruct, (IntPtr)ephemeralAlgorithmPtr, false);
                result.pEphemeralAlgorithmOrSenderId = (IntPtr)ephemeralAlgorithmPtr;
            }
            else
			{
                throw new InvalidOperationException(String.Format(
                    Resources.ErrMsgKeyChoiceTypeNotSupported, keyChoice.ToString(), nameof(CMSG_KEY_AGREE_RECIPIENT_ENCODE_INFO)));
            }

            // The key-encryption algorithm, unlike the ephemeral one, is stored inline in the
            // structure.
            result.KeyEncryptionAlgorithm = keyEncryptionAlgorithm.MarshalStructure();
            result.cRecipientEncryptedKeys = (uint)recipientEncryptedKeys.Count;

            // Builds a two-level layout: each encrypted-key structure goes into its own block, and
            // the blocks' addresses are gathered into recipientEncryptedKeysPtrs. With two keys of
            // K bytes in a 64-bit process that means two K-byte blocks plus a 16-byte address
            // array created below.
            recipientEncryptedKeysPtr = new List<HGlobalSafeHandle>();
            IntPtr[] recipientEncryptedKeysPtrs = new IntPtr[recipientEncryptedKeys.Count];
            int i = 0;
            foreach (CMsgRecipientEncryptedKeyEncodeInfoWrapper recipientEncryptedKey in recipientEncryptedKeys)
            {
                CMSG_RECIPIENT_ENCRYPTED_KEY_ENCODE_INFO recipientEncryptedKeyEncodeInfo = recipientEncryptedKey.MarshalStructure();
                HGlobalSafeHandle recipientEncryptedKeyEncodeInfoPtr = new HGlobalSafeHandle(recipientEncryptedKey.GetSize());
                Marshal.StructureToPtr(recipientEncryptedKeyEncodeInfo, (IntPtr)recipientEncryptedKeyEncodeInfoPtr, false);
                recipientEncryptedKeysPtr.Add(recipientEncryptedKeyEncodeInfoPtr);
                recipientEncryptedKeysPtrs[i] = (IntPtr)recipientEncryptedKeyEncodeInfoPtr;
                i++;
            }

            // The address array is copied into unmanaged memory last, once every entry in
            // recipientEncryptedKeysPtrs is known.
            recipientEncryptedKeysPtrPtr = new HGlobalSafeHandle(IntPtr.Size * recipientEncryptedKeys.Count);
            Marshal.Copy(recipientEncryptedKeysPtrs, 0, (IntPtr)recipientEncryptedKeysPtrPtr, recipientEncryptedKeysPtrs.Length);
            result.rgpRecipientEncryptedKeys = (IntPtr)recipientEncryptedKeysPtrPtr;

            return result;
        }

        /// <summary>
        /// Frees the key-encryption algorithm wrapper and the blocks MarshalStructure allocated;
        /// each block is checked for null because MarshalStructure may never have run.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (keyEncryptionAlgorithm != null)
            {
                keyEncryptionAlgorithm.Dispose();
            }

            // Mirrors the choice check of MarshalStructure; a non-ephemeral choice throws here as
            // well.
            if (keyChoice == KeyAgreeChoice.CMSG_KEY_AGREE_EPHEMERAL_KEY_CHOICE)
            {
                if (ephemeralAlgorithmPtr != null)
                {
                    ephemeralAlgorithmPtr.Dispose();
                }
            }
            else
            {
                throw new InvalidOperationException(String.Format(
                    Resources.ErrMsgKeyChoiceTypeNotSupported, keyChoice.ToString(), nameof(CMSG_KEY_AGREE_RECIPIENT_ENCODE_INFO)));
            }

            // The per-key blocks are freed before the address array that held their addresses.
            if (recipientEncryptedKeysPtr != null && recipientEncryptedKeysPtr.Count > 0)
            {
                foreach(HGlobalSafeHandle recipientEncryptedKeyPtr in recipientEncryptedKeysPtr)
                {
                    recipientEncryptedKeyPtr.Dispose();
                }
            }

            if (recipientEncryptedKeysPtrPtr != null)
            {
                recipientEncryptedKeysPtrPtr.Dispose();
            }
        }
        #endregion
    }
}
