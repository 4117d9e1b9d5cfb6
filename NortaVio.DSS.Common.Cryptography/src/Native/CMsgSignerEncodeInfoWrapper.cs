/*
 * Describes one signer for a CryptoAPI signed message, turning the signing certificate, hash OID,
 * a provider handle and authenticated attributes into a CMSG_SIGNER_ENCODE_INFO. The provider
 * comes from one of three places. With noSignature it is a CRYPT_VERIFYCONTEXT context; with no
 * handle supplied it is the certificate's private key; otherwise it is the handle and key
 * specification given to the constructor. Dispose frees the attribute array, disposes each
 * attribute wrapper, and releases the provider only when freeCsp says this object acquired it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
namespace NortaVio.DSS.Common.Cryptography.Native
{
	public class CMsgSignerEncodeInfoWrapper : QSMarshalDisposer<CMSG_SIGNER_ENCODE_INFO>
	{
		public readonly int cbSize = Marshal.SizeOf(typeof(CMSG_SIGNER_ENCODE_INFO));

		public string hashAlgorithmOid;

		private readonly bool noSignature;

		private string providerName;

		private uint providerType;

		private uint keySpecification;

		private IntPtr _bufrgAuthAttr = IntPtr.Zero;

		private SafeCryptProviderHandle hProviderHandle = SafeCryptProviderHandle.InvalidHandle;

		private bool freeCsp;

		private X509Certificate2 signingCert;

		public List<CryptAttributeWrapper> rgAuthAttr = new List<CryptAttributeWrapper>();

		public X509Certificate2 SigningCertificate
		{
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("SigningCertificate");
				}
				// Keeps its own X509Certificate2 built from the given handle; it must be set
				// before MarshalStructure, which dereferences signingCert.Handle.
				signingCert = new X509Certificate2(value.Handle);
			}
			get
			{
				return signingCert;
			}
		}

		public string ProviderName
		{
			set
			{
				providerName = value;
			}
			get
			{
				return providerName;
			}
		}

		public uint ProviderType
		{
			set
			{
				providerType = value;
			}
			get
			{
				return providerType;
			}
		}

		public CMsgSignerEncodeInfoWrapper()
		{
		}

		/// <summary>
		/// Passes a null provider, which MarshalStructure treats as missing, so it acquires either
		/// a verify context or the certificate's private key.
		/// </summary>
		public CMsgSignerEncodeInfoWrapper(bool noSignature = false)
			: this(null, 0u, noSignature)
		{
		}

		public CMsgSignerEncodeInfoWrapper(SafeCryptProviderHandle hProv, uint keySpecification, bool noSignature = false)
		{
			hProviderHandle = hProv;
			this.keySpecification = keySpecification;
			this.noSignature = noSignature;
		}

		public override CMSG_SIGNER_ENCODE_INFO MarshalStructure()
		{
			if (string.IsNullOrEmpty(hashAlgorithmOid))
			{
				throw new ArgumentNullException("hashAlgorithmOid");
			}
			CMSG_SIGNER_ENCODE_INFO result = default(CMSG_SIGNER_ENCODE_INFO);
			result.cbSize = cbSize;
			CERT_CONTEXT certContext = (CERT_CONTEXT)Marshal.PtrToStructure(signingCert.Handle, typeof(CERT_CONTEXT));
			// With noSignature a fixed hash-encryption OID is set and the method returns early, so
			// dwKeySpec and the authenticated attributes are left unset.
			if (noSignature)
			{
				if (!NativeMethods.CryptAcquireContext(out hProviderHandle, null, providerName, providerType, (uint)NativeConstants.CryptContextFlags.CRYPT_VERIFYCONTEXT))
				{
					Win32Exception error = new Win32Exception();
					throw new InvalidOperationException($"CryptAcquireContext({providerName}, {providerType}): [{error.Message}]. Код: [0x{error.NativeErrorCode:x8}].");
				}
				result.hCryptProv = hProviderHandle.DangerousGetHandle();
				result.HashEncryptionAlgorithm.pszObjId = "1.3.6.1.5.5.7.6.2";
				result.HashAlgorithm.pszObjId = hashAlgorithmOid;
				result.pCertInfo = certContext.pCertInfo;
				freeCsp = true;
				return result;
			}
			uint pdwKeySpec = 0u;
			if (hProviderHandle == null || hProviderHandle.IsInvalid)
			{
				// Finds the private key through the certificate's provider info; freeCsp receives
				// whether this object must release the returned handle, which Dispose honours.
				if (!NativeMethods.CryptAcquireCertificatePrivateKey(signingCert.Handle, NativeMethods.CRYPT_ACQUIRE_USE_PROV_INFO_FLAG | NativeMethods.CRYPT_ACQUIRE_COMPARE_KEY_FLAG, IntPtr.Zero, out hProviderHandle, ref pdwKeySpec, out freeCsp))
				{
					Win32Exception error = new Win32Exception();
					throw new InvalidOperationException($"CryptAcquireCertificatePrivateKey: [{error.Message}]. Код: [0x{error.NativeErrorCode:x8}].");
				}
				keySpecification = pdwKeySpec;
				result.HashAlgorithm.pszObjId = hashAlgorithmOid;
				result.dwKeySpec = pdwKeySpec;
				result.hCryptProv = hProviderHandle.DangerousGetHandle();
				result.pCertInfo = certContext.pCertInfo;
			}
			else
			{
				result.HashAlgorithm.pszObjId = hashAlgorithmOid;
				result.dwKeySpec = keySpecification;
				result.hCryptProv = hProviderHandle.DangerousGetHandle();
				result.pCertInfo = certContext.pCertInfo;
			}
			// A null or empty list gives cAuthAttr 0 and a null rgAuthAttr; otherwise entries are
			// packed back to back, e.g. two attributes take 2 * sizeof(CRYPT_ATTRIBUTE) bytes.
			result.cAuthAttr = ((rgAuthAttr != null) ? rgAuthAttr.Count : 0);
			if (rgAuthAttr != null && rgAuthAttr.Count > 0)
			{
				_bufrgAuthAttr = Marshal.AllocHGlobal(Marshal.SizeOf<CRYPT_ATTRIBUTE>() * rgAuthAttr.Count);
				IntPtr attrPtr = _bufrgAuthAttr;
				foreach (CryptAttributeWrapper item in rgAuthAttr)
				{
					Marshal.StructureToPtr(item.MarshalStructure(), attrPtr, fDeleteOld: false);
					attrPtr += Marshal.SizeOf<CRYPT_ATTRIBUTE>();
				}
				result.rgAuthAttr = _bufrgAuthAttr;
			}
			return result;
		}

		protected override void Dispose(bool disposing)
		{
			// A handle passed to the constructor leaves freeCsp false, so the caller keeps
			// ownership and must release it.
			if (freeCsp)
			{
				hProviderHandle.Dispose();
			}
			if (_bufrgAuthAttr != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(_bufrgAuthAttr);
			}
			if (rgAuthAttr != null)
			{
				foreach (CryptAttributeWrapper item in rgAuthAttr)
				{
					item.Dispose();
				}
			}
		}
	}
}
