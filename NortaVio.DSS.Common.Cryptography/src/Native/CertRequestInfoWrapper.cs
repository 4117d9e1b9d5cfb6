/*
 * Builds a CERT_REQUEST_INFO from a version, an X.500 subject name, a public key and a list of
 * attribute wrappers. InitilizeInternal wraps the subject's encoded bytes in a
 * CryptoApiBlobWrapper and the key in a CertPublicKeyInfoWrapper, marshals both inline, and writes
 * the attributes as a contiguous CRYPT_ATTRIBUTE array into a block from Alloc. Dispose calls the
 * base, then disposes those two wrappers and every attribute wrapper.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using NortaVio.DSS.Common.Utils.Native;
using static NortaVio.DSS.Common.Cryptography.Native.NativeConstants;

namespace NortaVio.DSS.Common.Cryptography.Native
{
	/// <summary>Обертка для cryptoAPI структуры CERT_REQUEST_INFO</summary>
	/// <remarks>В моем проекте реализованы обертки только для тех структур cryptoAPI, которые непосредственно
	///  используются. Для остальных - есть реализации в сборке corlib.</remarks>
	public sealed class CertRequestInfoWrapper: NativeStructureWrapper<CERT_REQUEST_INFO>
	{
		#region construction
		/// <summary>Создает объект по указанным параметрам</summary>
		public CertRequestInfoWrapper(uint version,
									  X500DistinguishedName subject,
									  PublicKey publikKey,
									  IList<CryptAttributeWrapper> cryptAttributes)
		{
			this.Version = version;
			this.Subject = subject ?? throw new ArgumentNullException(nameof(subject));
			this.PublikKey = publikKey ?? throw new ArgumentNullException(nameof(publikKey));
			this.CryptAttributes = cryptAttributes;
		}
		#endregion

		#region properties
		/// <summary>Возвращает версию структуры</summary>
		public uint Version { get; set; }

		/// <summary>Возвращает .NET имя субъекта подписи</summary>
		public X500DistinguishedName Subject { get; set; }

		/// <summary>Возвращает .NET открытый ключ электронной подписи</summary>
		public PublicKey PublikKey { get; set; }

		/// <summary>Возвращает внутреннюю структуру</summary>
		protected override CERT_REQUEST_INFO InnerStructure { get; set; }

		private IList<CryptAttributeWrapper> CryptAttributes { get; set; }

		private CryptoApiBlobWrapper SubjectBlob { get; set; }

		private CertPublicKeyInfoWrapper PublicKeyInfo { get; set; }
		#endregion

		#region overrides
		/// <summary> Инициализирует структуру по заданным параметрам</summary>
		protected override CERT_REQUEST_INFO InitilizeInternal()
		{
			CERT_REQUEST_INFO result = new CERT_REQUEST_INFO();

			result.dwVersion = this.Version;

			// The helper wrappers are kept in properties so that Dispose can release them after
			// the structure has been used.
			SubjectBlob = new CryptoApiBlobWrapper(this.Subject.RawData);
			result.Subject = SubjectBlob.MarshalStructure();

			PublicKeyInfo = new CertPublicKeyInfoWrapper(this.PublikKey);
			result.SubjectPublicKeyInfo = PublicKeyInfo.MarshalStructure();

			// With no attributes, cAttribute and rgAttribute stay zero. With three attributes of s
			// bytes each the block is 3*s bytes and they land at offsets 0, s and 2*s.
			if (CryptAttributes.Count > 0)
			{
				result.cAttribute = (uint)CryptAttributes.Count;
				HGlobalSafeHandle wrapperPtr = this.Alloc((int)result.cAttribute * Marshal.SizeOf<CRYPT_ATTRIBUTE>());
				var step = wrapperPtr.DangerousGetHandle();
				foreach (var attrWrap in CryptAttributes)
				{
					var attribute = attrWrap.MarshalStructure();
					Marshal.StructureToPtr(attribute, step, false);
					// step advances by one marshaled structure, matching the per-element size used
					// for the allocation.
					step = (IntPtr)step + Marshal.SizeOf(attribute);
				}

				result.rgAttribute = (IntPtr)wrapperPtr;
			}

			return result;
		}

		/// <summary>
		/// The null-conditional calls cover a Dispose that runs before InitilizeInternal has
		/// created the helper wrappers.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			SubjectBlob?.Dispose();
			PublicKeyInfo?.Dispose();

			foreach (var attrWrap in this.CryptAttributes)
			{
				attrWrap.Dispose();
			}

			disposed = true;
		}
		#endregion
	}
}
