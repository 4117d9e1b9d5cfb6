/*
 * Builds a native CRYPT_ATTRIBUTE from an OID and a list of blob wrappers on first use, through
 * the lazy initialization in NativeStructureWrapper. Each blob wrapper marshals its own data, and
 * the resulting CRYPTOAPI_BLOB entries are packed into one array obtained from Alloc. The base
 * class frees that array, and this class disposes the blob wrappers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using NortaVio.DSS.Common.Utils.Native;
namespace NortaVio.DSS.Common.Cryptography.Native
{
	public sealed class CryptAttributeWrapper : NativeStructureWrapper<CRYPT_ATTRIBUTE>
	{
		protected override CRYPT_ATTRIBUTE InnerStructure { get; set; }

		public string Oid { get; set; }

		public IList<CryptoApiBlobWrapper> Blobs { get; set; }

		public CryptAttributeWrapper(string oid, IList<CryptoApiBlobWrapper> blobs)
		{
			Oid = oid ?? throw new ArgumentNullException("oid");
			Blobs = blobs ?? throw new ArgumentNullException("blobs");
		}

		public CryptAttributeWrapper()
		{
		}

		protected override CRYPT_ATTRIBUTE InitilizeInternal()
		{
			CRYPT_ATTRIBUTE result = default(CRYPT_ATTRIBUTE);
			result.pszObjId = Oid;
			result.cValue = (uint)Blobs.Count;
			// An empty Blobs list is rejected before any memory is allocated, so every attribute
			// carries at least one value.
			if (Blobs == null || Blobs.Count == 0)
			{
				throw new ArgumentNullException("Blobs");
			}
			HGlobalSafeHandle hGlobalSafeHandle = Alloc(Blobs.Count * Marshal.SizeOf<CRYPTOAPI_BLOB>());
			IntPtr blobPtr = hGlobalSafeHandle.DangerousGetHandle();
			foreach (CryptoApiBlobWrapper blob in Blobs)
			{
				CRYPTOAPI_BLOB nativeBlob = blob.MarshalStructure();
				Marshal.StructureToPtr(nativeBlob, blobPtr, fDeleteOld: false);
				blobPtr += Marshal.SizeOf(nativeBlob);
			}
			result.rgValue = (IntPtr)hGlobalSafeHandle;
			return result;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			// The blob wrappers are owned by this attribute, so disposing it disposes each of
			// them.
			if (Blobs == null || Blobs.Count == 0)
			{
				disposed = true;
				return;
			}
			foreach (CryptoApiBlobWrapper blob in Blobs)
			{
				blob.Dispose();
			}
			disposed = true;
		}
	}
}
