/*
 * Models the certificate template extension. It either builds the encoded bytes from a template
 * OID and version numbers through a native encoder, or wraps bytes that are already encoded.
 * Decoding is lazy: each property getter calls DecodeExtension on first use, which fills the
 * fields from RawData and sets the decoded flag. CopyFrom clears that flag, so new data is decoded
 * again on the next property read.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using NortaVio.DSS.Common.Cryptography.Native;
using NortaVio.DSS.Common.Utils.Native;

namespace NortaVio.DSS.Common.Cryptography
{
	public sealed class X509CertificateTemplateExtension : X509Extension
	{
		public const string OidValue = "1.3.6.1.4.1.311.21.7";

		private bool decoded;
		private uint majorVersion;
		private uint minorVersion;
		private bool hasMinorVersion;
		private Oid templateOid;

		/// <summary>
		/// The bytes are encoded immediately but decoded stays false, so the first property read
		/// decodes RawData back through the native decoder. Negative ints wrap on the uint cast;
		/// for example, -1 becomes 4294967295.
		/// </summary>
		public X509CertificateTemplateExtension (string templateOid, int majorVersion, int? minorVersion) : base (OidValue, new byte[0], false)
		{
			this.templateOid = new Oid (templateOid);
			this.majorVersion = (uint) majorVersion;
			hasMinorVersion = minorVersion.HasValue;

			if (minorVersion.HasValue)
				this.minorVersion = (uint) minorVersion;

			RawData = EncodeExtension ();
		}

		/// <summary>
		/// Only RawData is kept here. Malformed bytes are not noticed until a property is read and
		/// decoding throws CryptographicException.
		/// </summary>
		public X509CertificateTemplateExtension (AsnEncodedData encodedExtension) : base (OidValue, encodedExtension.RawData, false)
		{
		}

		public Oid TemplateOid
		{
			get
			{
				if (!decoded)
					DecodeExtension ();

				return templateOid;
			}
		}

		public int MinorVersion
		{
			get
			{
				if (!decoded)
					DecodeExtension ();

				// Check HasMinorVersion before relying on this value. A stored value above
				// int.MaxValue comes back negative from the cast.
				return (int) minorVersion;
			}
		}

		public int MajorVersion
		{
			get
			{
				if (!decoded)
					DecodeExtension ();

				return (int) majorVersion;
			}
		}

		public bool HasMinorVersion
		{
			get
			{
				if (!decoded)
					DecodeExtension ();

				return hasMinorVersion;
			}
		}

		public override void CopyFrom (AsnEncodedData asnEncodedData)
		{
			base.CopyFrom (asnEncodedData);
			decoded = false;
		}

		private byte[] EncodeExtension ()
		{
			CERT_TEMPLATE_EXT certTemplateExt = new CERT_TEMPLATE_EXT ();

			certTemplateExt.pszObjId = templateOid.Value;
			certTemplateExt.dwMajorVersion = majorVersion;
			certTemplateExt.fMinorVersion = hasMinorVersion;
			// When there is no minor version, 0 is encoded along with fMinorVersion set to false.
			certTemplateExt.dwMinorVersion = (uint) (hasMinorVersion ? minorVersion : 0);

			using (HGlobalSafeHandle structOidPtr = NativeMethods.StringToAnsiPtr (OidValue))
			using (HGlobalSafeHandle structCertRequestPtr = new HGlobalSafeHandle(Marshal.SizeOf(typeof(CERT_TEMPLATE_EXT))))
			{
				Marshal.StructureToPtr (certTemplateExt, (IntPtr) structCertRequestPtr, false);

				// The using blocks free both native buffers whether encoding succeeds or throws.
				// Win32Exception created without arguments takes the last Win32 error.
				if (!NativeMethods.EncodeObjectSafe ((IntPtr) structOidPtr, (IntPtr) structCertRequestPtr, 1, out byte[] encoded))
				{
					throw new Win32Exception ();
				}

				return encoded;
			}

		}

		private void DecodeExtension ()
		{
			if (!NativeMethods.DecodeObjectSafe (UnsafeNativeMethods.X509_CERTIFICATE_TEMPLATE, RawData, out HGlobalSafeHandle decodedHandle, out uint decodedSize))
			{
				int lastError = Marshal.GetLastWin32Error ();
				throw new CryptographicException (lastError);
			}

			using (decodedHandle)
			{
				// The structure and its OID string are copied out of native memory before the
				// handle is disposed at the end of the using block, so the fields never point into
				// freed memory.
				CERT_TEMPLATE_EXT certTemplateExt = (CERT_TEMPLATE_EXT) Marshal.PtrToStructure (decodedHandle.DangerousGetHandle (), typeof (CERT_TEMPLATE_EXT));
				templateOid = new Oid (certTemplateExt.pszObjId);
				majorVersion = certTemplateExt.dwMajorVersion;
				hasMinorVersion = certTemplateExt.fMinorVersion;
				minorVersion = certTemplateExt.dwMinorVersion;
				decoded = true;
			}
		}
	}
}
