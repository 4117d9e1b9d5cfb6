/*
 * Assembles a CRYPT_SIGN_MESSAGE_PARA from public fields that mirror the native structure. Scalars
 * and algorithm identifiers are copied as given. Certificates and both attribute lists are copied
 * into HGlobal arrays, and each array is built only when its count field is positive and that
 * count equals the managed array's length. The buffers are freed in Dispose, so the returned
 * structure is usable only while this object and its certificates are alive.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
namespace NortaVio.DSS.Common.Cryptography.Native
{
	public class CryptSignMessageParaWrapper : QSMarshalDisposer<CRYPT_SIGN_MESSAGE_PARA>
	{
		public readonly int cbSize = Marshal.SizeOf(typeof(CRYPT_SIGN_MESSAGE_PARA));

		public int dwMsgEncodingType = 65537;

		public X509Certificate2[] rgpMsgCert = new X509Certificate2[0];

		private IntPtr pvHashAuxInfo = IntPtr.Zero;

		private IntPtr pvHashEncryptionAuxInfo = IntPtr.Zero;

		private IntPtr _bufrgAuthAttr = IntPtr.Zero;

		private IntPtr _bufrgpMsgCert = IntPtr.Zero;

		private IntPtr[] _bufMsgCert;

		private IntPtr _bufrgpMsgCrl = IntPtr.Zero;

		private IntPtr[] _bufMsgCrl;

		private IntPtr _bufrgUnauthAttr = IntPtr.Zero;

		private IntPtr _bufSigningCert = IntPtr.Zero;

		public int cAuthAttr;

		public int cMsgCert;

		public int cMsgCrl;

		public int cUnauthAttr;

		public int dwFlags;

		public int dwInnerContentType;

		public CRYPT_ALGORITHM_IDENTIFIER HashAlgorithm;

		public CRYPT_ALGORITHM_IDENTIFIER HashEncryptionAlgorithm;

		public X509Certificate2 pSigningCert;

		public CRYPT_ATTRIBUTE[] rgAuthAttr;

		public IntPtr rgpMsgCrl;

		public CRYPT_ATTRIBUTE[] rgUnauthAttr;

		public override CRYPT_SIGN_MESSAGE_PARA MarshalStructure()
		{
			CRYPT_SIGN_MESSAGE_PARA result = default(CRYPT_SIGN_MESSAGE_PARA);
			result.cbSize = cbSize;
			result.dwMsgEncodingType = dwMsgEncodingType;
			// pSigningCert must be set; its Handle is passed straight through, so that certificate
			// must outlive any use of the structure.
			result.pSigningCert = pSigningCert.Handle;
			result.HashAlgorithm = HashAlgorithm;
			result.cMsgCert = cMsgCert;
			// With cMsgCert 2 and a two-element array, a 2 * IntPtr.Size block of certificate
			// context pointers is built; with cMsgCert 0 the result's rgpMsgCert stays null.
			if (cMsgCert > 0)
			{
				if (cMsgCert != rgpMsgCert.Length)
				{
					throw new InvalidOperationException("Invalid argument: cMsgCert != rgpMsgCert.Length");
				}
				_bufMsgCert = new IntPtr[cMsgCert];
				int certIndex = 0;
				foreach (X509Certificate2 x509Certificate in rgpMsgCert)
				{
					_bufMsgCert[certIndex] = x509Certificate.Handle;
					certIndex++;
				}
				_bufrgpMsgCert = Marshal.AllocHGlobal(IntPtr.Size * _bufMsgCert.Length);
				Marshal.Copy(_bufMsgCert, 0, _bufrgpMsgCert, _bufMsgCert.Length);
				result.rgpMsgCert = _bufrgpMsgCert;
			}
			result.cMsgCrl = cMsgCrl;
			// cMsgCrl and rgpMsgCrl are copied as given; the CRL array stays owned by the caller.
			result.rgpMsgCrl = rgpMsgCrl;
			result.cAuthAttr = cAuthAttr;
			// Each attribute is copied by value, so the value arrays it points to are not owned
			// here and must stay valid while the structure is used.
			if (cAuthAttr > 0)
			{
				if (cAuthAttr != rgAuthAttr.Length)
				{
					throw new InvalidOperationException("Invalid argument: cAuthAttr != _bufAuthAttr.Length");
				}
				_bufrgAuthAttr = Marshal.AllocHGlobal(Marshal.SizeOf<CRYPT_ATTRIBUTE>() * rgAuthAttr.Length);
				IntPtr attrPtr = _bufrgAuthAttr;
				foreach (CRYPT_ATTRIBUTE attribute in rgAuthAttr)
				{
					Marshal.StructureToPtr(attribute, attrPtr, fDeleteOld: false);
					attrPtr += Marshal.SizeOf<CRYPT_ATTRIBUTE>(attribute);
				}
				result.rgAuthAttr = _bufrgAuthAttr;
			}
			result.cUnauthAttr = cUnauthAttr;
			// Same layout as the authenticated attributes; a count mismatch throws
			// InvalidOperationException before anything is allocated.
			if (cUnauthAttr > 0)
			{
				if (cUnauthAttr != rgUnauthAttr.Length)
				{
					throw new InvalidOperationException("Invalid argument: cUnauthAttr != _bufUnauthAttr.Length");
				}
				_bufrgUnauthAttr = Marshal.AllocHGlobal(Marshal.SizeOf<CRYPT_ATTRIBUTE>() * rgUnauthAttr.Length);
				IntPtr attrPtr = _bufrgUnauthAttr;
				foreach (CRYPT_ATTRIBUTE attribute in rgUnauthAttr)
				{
					Marshal.StructureToPtr(attribute, attrPtr, fDeleteOld: false);
					attrPtr += Marshal.SizeOf<CRYPT_ATTRIBUTE>(attribute);
				}
				result.rgUnauthAttr = _bufrgUnauthAttr;
			}
			result.dwFlags = dwFlags;
			result.dwInnerContentType = dwInnerContentType;
			result.HashEncryptionAlgorithm = HashEncryptionAlgorithm;
			return result;
		}

		protected override void Dispose(bool disposing)
		{
			if (_bufSigningCert != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(_bufSigningCert);
			}
			if (_bufMsgCrl != null)
			{
				foreach (IntPtr hglobal in _bufMsgCrl)
				{
					Marshal.FreeHGlobal(hglobal);
				}
			}
			// Each buffer is freed only if MarshalStructure allocated it, so disposing a wrapper
			// that was never marshalled frees nothing.
			if (_bufrgpMsgCert != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(_bufrgpMsgCert);
			}
			if (_bufrgpMsgCrl != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(_bufrgpMsgCrl);
			}
			if (_bufrgAuthAttr != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(_bufrgAuthAttr);
			}
			if (_bufrgUnauthAttr != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(_bufrgUnauthAttr);
			}
		}
	}
}
