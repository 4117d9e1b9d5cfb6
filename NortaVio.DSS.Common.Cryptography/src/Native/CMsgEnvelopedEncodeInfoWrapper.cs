/*
 * Builds a CMSG_ENVELOPED_ENCODE_INFO from a content-encryption algorithm wrapper and a non-empty
 * list of recipient wrappers. MarshalStructure marshals the algorithm inline and writes every
 * recipient's CMSG_RECIPIENT_ENCODE_INFO into one unmanaged block laid out as a contiguous array,
 * whose address becomes rgCmsRecipients. The wrapper owns the algorithm, the recipients and that
 * block, and Dispose releases all three, so the returned structure is usable only until Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using NortaVio.DSS.Common.Utils.Native;
using System.Runtime.InteropServices;

namespace NortaVio.DSS.Common.Cryptography.Native
{
	/// <summary>Обертка для cryptoAPI структуры CMSG_ENVELOPED_ENCODE_INFO</summary>
	/// <remarks>В моем проекте реализованы обертки только для тех структур cryptoAPI, которые непосредственно
	///  используются. Для остальных - есть реализации в сборке corlib.</remarks>

	public sealed class CMsgEnvelopedEncodeInfoWrapper : QSMarshalDisposer<CMSG_ENVELOPED_ENCODE_INFO>
	{
		#region construction	
		public CMsgEnvelopedEncodeInfoWrapper(SafeCryptProviderHandle hProv,
											  CryptAlgorithmIdentifierWrapper contentEncryptionAlgorithm,
											  List<CMsgRecipientEncodeInfoWrapper> cmsRecipients)
		{
			// An empty list is rejected along with null, because MarshalStructure reads element 0
			// to size the array.
			if (cmsRecipients == null || cmsRecipients.Count == 0)
			{
				throw new ArgumentNullException(nameof(cmsRecipients));
			}

			this.hProv = hProv;
			this.contentEncryptionAlgorithm = contentEncryptionAlgorithm ?? throw new ArgumentNullException(nameof(contentEncryptionAlgorithm));
			this.cmsRecipients = cmsRecipients;
		}
		#endregion

		CryptAlgorithmIdentifierWrapper contentEncryptionAlgorithm;
		SafeCryptProviderHandle hProv;
		List<CMsgRecipientEncodeInfoWrapper> cmsRecipients;
		HGlobalSafeHandle cmsRecipientsPtr;

		public override CMSG_ENVELOPED_ENCODE_INFO MarshalStructure()
		{
			CMSG_ENVELOPED_ENCODE_INFO result = new CMSG_ENVELOPED_ENCODE_INFO();

			result.cbSize = (uint)this.GetSize();

			result.ContentEncryptionAlgorithm = contentEncryptionAlgorithm.MarshalStructure();
			result.cRecipients = (uint)this.cmsRecipients.Count;

			// All elements share one structure type, so the first one's size is the stride: with
			// three recipients of S bytes the block holds 3*S bytes and recipient 2 starts at
			// offset 2*S.
			int cmsRecipientSize = cmsRecipients[0].GetSize();
			this.cmsRecipientsPtr = new HGlobalSafeHandle((this.cmsRecipients.Count) * cmsRecipients[0].GetSize());

			int i = 0;

			foreach (var cmsRecipient in cmsRecipients)
			{
				var cmsRecipientPtr = IntPtr.Add((IntPtr)cmsRecipientsPtr, i * cmsRecipientSize);
				Marshal.StructureToPtr(cmsRecipient.MarshalStructure(), cmsRecipientPtr, false);

				i++;
			}

			result.rgCmsRecipients = (IntPtr)cmsRecipientsPtr;

			return result;
		}

		protected override void Dispose(bool disposing)
		{
			if (contentEncryptionAlgorithm != null)
			{
				this.contentEncryptionAlgorithm.Dispose();
			}

			if (this.cmsRecipients != null)
			{
				foreach (var cmsRecipient in cmsRecipients)
				{
					cmsRecipient.Dispose();
				}
			}

			if (cmsRecipientsPtr != null)
			{
				cmsRecipientsPtr.Dispose();
			}
		}
    }
}
