/*
 * Wraps a CMSG_RECIPIENT_ENCODE_INFO holding either a key-transport or a key-agreement recipient,
 * fixed by which constructor is used. MarshalStructure marshals the chosen inner wrapper, writes
 * the result into its own unmanaged block and stores that block's address in pRecipientInfo, while
 * dwRecipientChoice tells native code which structure the pointer leads to. The wrapper owns both
 * the inner wrapper and the block, and Dispose frees them for the chosen kind.
 * CMsgEnvelopedEncodeInfoWrapper lays several of these out as a contiguous array.
 */
using System;
using System.Runtime.InteropServices;
using NortaVio.DSS.Common.Cryptography.Properties;
using NortaVio.DSS.Common.Utils.Native;
using static NortaVio.DSS.Common.Cryptography.Native.NativeConstants;

namespace NortaVio.DSS.Common.Cryptography.Native
{
    /// <summary>Обертка для cryptoAPI структуры CMSG_RECIPIENT_ENCODE_INFO</summary>
    /// <remarks>В моем проекте реализованы обертки только для тех структур cryptoAPI, которые непосредственно
    ///  используются. Для остальных - есть реализации в сборке corlib.</remarks>
    public sealed class CMsgRecipientEncodeInfoWrapper : QSMarshalDisposer<CMSG_RECIPIENT_ENCODE_INFO>
    {
		#region properties
		/// <summary>
		/// Decides which of the two wrapper/handle pairs below is in use; the other pair stays null
		/// for the object's lifetime.
		/// </summary>
		private RecipientChoice recipientChoice;
		private CMsgKeyAgreeRecipientEncodeInfoWrapper keyAgree;
		private HGlobalSafeHandle keyAgreePtr;
		private CMsgKeyTransRecipientEncodeInfoWrapper keyTrans;
		private HGlobalSafeHandle keyTransPtr;

		/// <summary>Тип получателя.</summary>
		public RecipientChoice RecipientChoice { get { return recipientChoice; } }

		/// <summary>Информация для получателей, использующих согласование ключей.</summary>
		public CMsgKeyAgreeRecipientEncodeInfoWrapper KeyAgree { get { return keyAgree; } }

		/// <summary>Информация для получателей, использующих открытый ключ обмена.</summary>
		public CMsgKeyTransRecipientEncodeInfoWrapper KeyTrans { get { return keyTrans; } }
		#endregion

		#region construction
		/// <summary>Создает экземпляр по переданным аргументам</summary>
		public CMsgRecipientEncodeInfoWrapper(CMsgKeyAgreeRecipientEncodeInfoWrapper keyAgree)
        {
            // Each constructor fixes the choice, and the choice is never changed afterwards.
            this.recipientChoice = RecipientChoice.CMSG_KEY_AGREE_RECIPIENT;
            this.keyAgree = keyAgree ?? throw new ArgumentNullException(nameof(keyAgree));
        }

		/// <summary>Создает экземпляр по переданным аргументам</summary>
		public CMsgRecipientEncodeInfoWrapper(CMsgKeyTransRecipientEncodeInfoWrapper keyTrans)
        {
            this.recipientChoice = RecipientChoice.CMSG_KEY_TRANS_RECIPIENT;
            this.keyTrans = keyTrans ?? throw new ArgumentNullException(nameof(keyTrans));
        }
		#endregion

		#region methods
		/// <summary>Маршализует структуру вызывающие классы для вызова API</summary>
		public override CMSG_RECIPIENT_ENCODE_INFO MarshalStructure()
        {
            CMSG_RECIPIENT_ENCODE_INFO result = new CMSG_RECIPIENT_ENCODE_INFO();
            result.dwRecipientChoice = (uint)recipientChoice;

            // Through the two constructors only the two handled choices can occur, so the default
            // branch is not reached with objects built here.
            switch (recipientChoice)
            {
                case RecipientChoice.CMSG_KEY_TRANS_RECIPIENT:
                    CMSG_KEY_TRANS_RECIPIENT_ENCODE_INFO keyTransStruct = keyTrans.MarshalStructure();
                    // The inner structure is copied into a block of the inner wrapper's GetSize
                    // bytes; the address stored in pRecipientInfo stays valid until Dispose frees
                    // keyTransPtr.
                    keyTransPtr = new HGlobalSafeHandle(keyTrans.GetSize());
                    Marshal.StructureToPtr(keyTransStruct, (IntPtr)keyTransPtr, false);
                    result.pRecipientInfo = (IntPtr)keyTransPtr;
                    break;
                case RecipientChoice.CMSG_KEY_AGREE_RECIPIENT:
                    CMSG_KEY_AGREE_RECIPIENT_ENCODE_INFO keyAgreeStruct = keyAgree.MarshalStructure();
                    // Same layout as the key-transport case: the key-agreement structure, with its
                    // own nested blocks, lives behind a separately allocated pointer.
                    keyAgreePtr = new HGlobalSafeHandle(keyAgree.GetSize());
                    Marshal.StructureToPtr(keyAgreeStruct, (IntPtr)keyAgreePtr, false);
                    result.pRecipientInfo = (IntPtr)keyAgreePtr;
                    break;
                default:
                    throw new InvalidOperationException(string.Format(
                        Resources.ErrMsgRecipientChoiceTypeNotSupported, this.recipientChoice.ToString(), nameof(CMSG_RECIPIENT_ENCODE_INFO)));
            }

            return result;
        }

        /// <summary>
        /// Frees the block only when MarshalStructure allocated it, but always disposes the inner
        /// wrapper, which every constructor sets.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            switch (recipientChoice)
            {
                case RecipientChoice.CMSG_KEY_TRANS_RECIPIENT:
                    if (keyTransPtr != null)
                    {
                        keyTransPtr.Dispose();
                    }
                    keyTrans.Dispose();
                    break;
                case RecipientChoice.CMSG_KEY_AGREE_RECIPIENT:
                    if (keyAgreePtr != null)
                    {
                        keyAgreePtr.Dispose();
                    }
                    keyAgree.Dispose();
                    break;
                default:
                    throw new InvalidOperationException(string.Format(
                        Resources.ErrMsgRecipientChoiceTypeNotSupported, this.recipientChoice.ToString(), nameof(CMSG_RECIPIENT_ENCODE_INFO)));
            }
        }
		#endregion
	}
}
