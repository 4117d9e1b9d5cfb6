/*
 * Builds a native CMSG_SIGNED_ENCODE_INFO from signer wrappers and a certificate collection,
 * allocating the unmanaged arrays it points to. MarshalStructure writes the first signer's
 * structure into one HGlobal block. It copies each certificate's encoded bytes into a block of
 * their own and lays out an array of CRYPTOAPI_BLOB entries that point at those blocks. Every
 * block is held in a field, so the returned pointers stay valid only until Dispose frees them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using NortaVio.DSS.Common.Utils.Native;
namespace NortaVio.DSS.Common.Cryptography.Native
{
	public class CMsgSignedEncodeInfoWrapper : QSMarshalDisposer<CMSG_SIGNED_ENCODE_INFO>
	{
		public readonly int cbSize = Marshal.SizeOf(typeof(CMSG_SIGNED_ENCODE_INFO));

		public List<CMsgSignerEncodeInfoWrapper> rgSigners;

		public X509Certificate2Collection rgCertEncoded;

		private HGlobalSafeHandle _rgSigners = HGlobalSafeHandle.InvalidHandle;

		private HGlobalSafeHandle _rgCertEncoded = HGlobalSafeHandle.InvalidHandle;

		private readonly List<HGlobalSafeHandle> _certBlobs = new List<HGlobalSafeHandle>();

		public override CMSG_SIGNED_ENCODE_INFO MarshalStructure()
		{
			CMSG_SIGNED_ENCODE_INFO result = default(CMSG_SIGNED_ENCODE_INFO);
			result.cbSize = cbSize;
			if (rgSigners != null && rgSigners.Count > 0)
			{
				// Only rgSigners[0] is marshalled, so cSigners is 1 whenever the list is non-empty
				// and any further entries are ignored.
				_rgSigners = new HGlobalSafeHandle(rgSigners[0].cbSize);
				Marshal.StructureToPtr(rgSigners[0].MarshalStructure(), _rgSigners.DangerousGetHandle(), fDeleteOld: false);
				result.cSigners = 1u;
				result.rgSigners = _rgSigners.DangerousGetHandle();
			}
			if (rgCertEncoded != null && rgCertEncoded.Count > 0)
			{
				_rgCertEncoded = new HGlobalSafeHandle(rgCertEncoded.Count * Marshal.SizeOf(typeof(CRYPTOAPI_BLOB)));
				IntPtr blobPtr = _rgCertEncoded.DangerousGetHandle();
				X509Certificate2Enumerator x509Certificate2Enumerator = rgCertEncoded.GetEnumerator();
				while (x509Certificate2Enumerator.MoveNext())
				{
					// Reads the native certificate context behind the managed certificate to reach
					// its encoded bytes directly.
					CERT_CONTEXT certContext = (CERT_CONTEXT)Marshal.PtrToStructure(x509Certificate2Enumerator.Current.Handle, typeof(CERT_CONTEXT));
					byte[] encodedCert = NativeMethods.PtrToArray(certContext.pbCertEncoded, certContext.cbCertEncoded);
					HGlobalSafeHandle blobHandle = new HGlobalSafeHandle(encodedCert.Length);
					_certBlobs.Add(blobHandle);
					CRYPTOAPI_BLOB structure = new CRYPTOAPI_BLOB
					{
						cbData = (uint)encodedCert.Length,
						pbData = blobHandle.DangerousGetHandle()
					};
					Marshal.Copy(encodedCert, 0, structure.pbData, encodedCert.Length);
					Marshal.StructureToPtr(structure, blobPtr, fDeleteOld: false);
					// Steps forward one blob size per certificate; with three certificates the
					// array is 3 * sizeof(CRYPTOAPI_BLOB) bytes and entries land at offsets 0, 1
					// and 2 blob sizes.
					blobPtr = new IntPtr((long)blobPtr + Marshal.SizeOf(typeof(CRYPTOAPI_BLOB)));
				}
				result.cCertEncoded = rgCertEncoded.Count;
				result.rgCertEncoded = _rgCertEncoded.DangerousGetHandle();
			}
			return result;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			_rgSigners.Dispose();
			_rgCertEncoded.Dispose();
			foreach (HGlobalSafeHandle certBlob in _certBlobs)
			{
				certBlob.Dispose();
			}
		}
	}
}
