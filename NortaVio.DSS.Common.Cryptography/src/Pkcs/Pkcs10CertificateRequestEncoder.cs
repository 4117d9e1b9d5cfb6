/*
 * Builds a DER-encoded PKCS #10 certificate request body from a subject, a public key, extensions
 * and optional name/value pairs. Callers set the properties and add items, then call Encode, which
 * validates state first. All extensions are encoded together into a single attribute, and each
 * name/value pair becomes its own blob in a second attribute. Every structure is marshalled into
 * unmanaged memory and passed to a native encoder, and any native failure is raised as a
 * Win32Exception.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using NortaVio.DSS.Common.Cryptography.Native;
using NortaVio.DSS.Common.Utils.Native;

namespace NortaVio.DSS.Common.Cryptography.Pkcs
{
	public class Pkcs10CertificateRequestEncoder
	{
		/// <summary>
		/// Must hold at least one extension before Encode is called; all of them are packed into
		/// one extension-request attribute.
		/// </summary>
		private readonly X509ExtensionCollection extensions;

		/// <summary>
		/// Repeated names share one key here, so they produce a single encoded pair.
		/// </summary>
		private readonly NameValueCollection nameValuePairs;

		public X500DistinguishedName Subject { get; set; }

		public PublicKey PublicKey { get; set; }

		public Pkcs10CertificateRequestEncoder()
		{
			extensions = new X509ExtensionCollection();
			nameValuePairs = new NameValueCollection();
		}

		public void AddExtension(X509Extension extension)
		{
			extensions.Add(extension);
		}

		public void AddNamedValue(string name, string value)
		{
			nameValuePairs.Add(name, value);
		}

		public byte[] Encode()
		{
			// Validation runs before any unmanaged allocation, so a missing Subject, PublicKey or
			// extension throws InvalidOperationException without reaching native code.
			VerifyInternalState();
			return EncodeRequestInfo();
		}

		private byte[] EncodeRequestInfo()
		{
			List<CryptAttributeWrapper> list = new List<CryptAttributeWrapper>();
			list.Add(EncodeExtensionRequestAttribute());
			// The extension attribute is always present, but the name/value attribute is added
			// only when at least one pair exists.
			if (nameValuePairs.Count > 0)
			{
				list.Add(EncodeNameValuePairAttribute());
			}
			using CertRequestInfoWrapper certRequestInfoWrapper = new CertRequestInfoWrapper(0u, Subject, PublicKey, list);
			using HGlobalSafeHandle hGlobalSafeHandle = new HGlobalSafeHandle(certRequestInfoWrapper.GetSize());
			// The block is freshly allocated, so there are no old contents to free (false); the
			// using handle releases it after encoding.
			Marshal.StructureToPtr((object)certRequestInfoWrapper.MarshalStructure(), (IntPtr)hGlobalSafeHandle, false);
			if (!NativeMethods.EncodeObjectSafe(4u, (IntPtr)hGlobalSafeHandle, out var encoded))
			{
				// The parameterless Win32Exception takes the last Win32 error left by the failed
				// native call.
				throw new Win32Exception();
			}
			return encoded;
		}

		private CryptAttributeWrapper EncodeExtensionRequestAttribute()
		{
			return new CryptAttributeWrapper("1.3.6.1.4.1.311.2.1.14", new List<CryptoApiBlobWrapper> { new CryptoApiBlobWrapper(EncodeCertExtensions()) });
		}

		private byte[] EncodeCertExtensions()
		{
			byte[] result;
			using (CertExtensionsWrapper certExtensionsWrapper = new CertExtensionsWrapper((from @extension in extensions.Cast<X509Extension>()
																							select @extension).ToList()))
			{
				using HGlobalSafeHandle pszObjId = NativeMethods.StringToAnsiPtr("1.3.6.1.4.1.311.2.1.14");
				using HGlobalSafeHandle pvStructInfo = new HGlobalSafeHandle(Marshal.SizeOf(typeof(CERT_EXTENSIONS)));
				Marshal.StructureToPtr((object)certExtensionsWrapper.MarshalStructure(), (IntPtr)pvStructInfo, false);
				if (!NativeMethods.EncodeObjectSafe((IntPtr)pszObjId, (IntPtr)pvStructInfo, 1u, out var encoded))
				{
					throw new Win32Exception();
				}
				result = encoded;
			}
			return result;
		}

		private CryptAttributeWrapper EncodeNameValuePairAttribute()
		{
			// AllKeys lists each distinct name once, so the attribute gets one blob per name.
			return new CryptAttributeWrapper("1.3.6.1.4.1.311.13.2.1", (from name in nameValuePairs.AllKeys
																		select new CryptoApiBlobWrapper(EncodeNamePair(name))).ToList());
		}

		private byte[] EncodeNamePair(string name)
		{
			byte[] result;
			using (HGlobalSafeHandle pszObjId = NativeMethods.StringToAnsiPtr("1.3.6.1.4.1.311.13.2.1"))
			{
				using HGlobalSafeHandle pvStructInfo = new HGlobalSafeHandle(Marshal.SizeOf(typeof(CRYPT_ENROLLMENT_NAME_VALUE_PAIR)));
				Marshal.StructureToPtr((object)new CRYPT_ENROLLMENT_NAME_VALUE_PAIR
				{
					// For a repeated name the indexer joins the values with commas, e.g. adding
					// ("a","x") then ("a","y") encodes the single value "x,y".
					pwszName = name,
					pwszValue = nameValuePairs[name]
				}, (IntPtr)pvStructInfo, false);
				if (!NativeMethods.EncodeObjectSafe((IntPtr)pszObjId, (IntPtr)pvStructInfo, 1u, out var encoded))
				{
					throw new Win32Exception();
				}
				result = encoded;
			}
			return result;
		}

		private void VerifyInternalState()
		{
			if (Subject == null)
			{
				throw new InvalidOperationException("Свойство Subject не задано");
			}
			if (PublicKey == null)
			{
				throw new InvalidOperationException("Свойство PublicKey не задано");
			}
			if (extensions.Count == 0)
			{
				throw new InvalidOperationException("Необходимо задать по крайней мере одно расширение");
			}
		}
	}
}
