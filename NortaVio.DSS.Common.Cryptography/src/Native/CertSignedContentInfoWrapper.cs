/*
 * Builds a CERT_SIGNED_CONTENT_INFO from a signature algorithm wrapper, the to-be-signed bytes and
 * the signature bytes. MarshalStructure copies both byte arrays into separate unmanaged blocks,
 * points ToBeSigned and Signature at them and marshals the algorithm inline. Dispose calls the
 * base, then disposes the algorithm wrapper and both blocks, so the returned structure is valid
 * only until then.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using NortaVio.DSS.Common.Utils.Native;
using System.Runtime.InteropServices;

namespace NortaVio.DSS.Common.Cryptography.Native
{
	/// <summary>Обертка для cryptoAPI структуры CERT_SIGNED_CONTENT_INFO</summary>
	/// <remarks>В моем проекте реализованы обертки только для тех структур cryptoAPI, которые непосредственно
	///  используются. Для остальных - есть реализации в сборке corlib.</remarks>
	public sealed class CertSignedContentInfoWrapper : QSMarshalDisposer<CERT_SIGNED_CONTENT_INFO>
	{
		public CertSignedContentInfoWrapper(CryptAlgorithmIdentifierWrapper signatureAlgorithm,
											byte[] content,
											byte[] signature)
		{
			// Only the algorithm is checked here; MarshalStructure reads both arrays' Length, so
			// content and signature must be non-null by the time it is called.
			this.SignatureAlgotrithm = signatureAlgorithm ?? throw new ArgumentNullException(nameof(signatureAlgorithm));
			this.ToBeSigned = content;
			this.Signature = signature;
		}

		public byte[] Signature
		{ get; set; } = null;

		public byte[] ToBeSigned
		{ get; set; } = null;

		public CryptAlgorithmIdentifierWrapper SignatureAlgotrithm
		{ get; set; } = null;

		HGlobalSafeHandle toBeSignedHandle;
		HGlobalSafeHandle signatureHandle;

		public override CERT_SIGNED_CONTENT_INFO MarshalStructure()
		{
			toBeSignedHandle = new HGlobalSafeHandle(this.ToBeSigned.Length);
			Marshal.Copy(this.ToBeSigned, 0, toBeSignedHandle.DangerousGetHandle(), this.ToBeSigned.Length);

			signatureHandle = new HGlobalSafeHandle(this.Signature.Length);
			Marshal.Copy(Signature, 0, signatureHandle.DangerousGetHandle(), Signature.Length);

			CERT_SIGNED_CONTENT_INFO result = new CERT_SIGNED_CONTENT_INFO();

			result.SignatureAlgorithm = SignatureAlgotrithm.MarshalStructure();

			// Signature is a bit blob whose cUnusedBits stays 0, so all bits of every byte count;
			// ToBeSigned is a plain blob with just size and pointer.
			result.Signature = new CRYPT_BIT_BLOB();
			result.Signature.pbData = (IntPtr)signatureHandle;
			result.Signature.cbData = (uint)Signature.Length;

			result.ToBeSigned = new CRYPTOAPI_BLOB();
			result.ToBeSigned.pbData = (IntPtr)toBeSignedHandle;
			result.ToBeSigned.cbData = (uint)ToBeSigned.Length;

			return result;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if (SignatureAlgotrithm != null)
			{
				this.SignatureAlgotrithm.Dispose();
			}

			// Both handles are null until MarshalStructure has run.
			if (signatureHandle != null && signatureHandle != HGlobalSafeHandle.InvalidHandle)
			{
				signatureHandle.Dispose();
			}

			if (toBeSignedHandle != null && toBeSignedHandle != HGlobalSafeHandle.InvalidHandle)
			{
				toBeSignedHandle.Dispose();
			}
		}
	}
}
