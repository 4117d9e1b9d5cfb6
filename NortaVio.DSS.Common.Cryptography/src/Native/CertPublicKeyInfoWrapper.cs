using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using NortaVio.DSS.Common.Utils.Native;

namespace NortaVio.DSS.Common.Cryptography.Native
{
	/// <summary>Обертка для cryptoAPI структуры CERT_PUBLIC_KEY_INFO</summary>
	/// <remarks>В моем проекте реализованы обертки только для тех структур cryptoAPI, которые непосредственно
	///  используются. Для остальных - есть реализации в сборке corlib.</remarks>
	public sealed class CertPublicKeyInfoWrapper: NativeStructureWrapper<CERT_PUBLIC_KEY_INFO>
	{
		#region construction
		/// <summary>Создает объект по открытому ключу</summary>
		/// <param name="publicKey">Объект, содержащий открытый ключ</param>
		public CertPublicKeyInfoWrapper(PublicKey publicKey)
		{
			PublicKey = publicKey;
		}
		#endregion

		#region properties
		/// <summary>Возвращает .NET открытый ключ, по которому создавался объект</summary>
		public PublicKey PublicKey { get; set; } = null;

		/// <summary>Возвращает внутреннюю структуру</summary>
		protected override CERT_PUBLIC_KEY_INFO InnerStructure { get; set; }

		#endregion

		#region overrides
		/// <summary> Инициализирует структуру данными из открытого ключа</summary>
		protected override CERT_PUBLIC_KEY_INFO InitilizeInternal()
		{
			CERT_PUBLIC_KEY_INFO result = new CERT_PUBLIC_KEY_INFO();

			// The OID string is marshalled as part of the structure, so the key's Oid must be set
			// or the native side gets no algorithm.
			result.Algorithm.pszObjId = PublicKey.Oid.Value;

			var paramRawData = PublicKey.EncodedParameters.RawData;

			// Empty or missing parameters leave cbData at zero and pbData at IntPtr.Zero, so no
			// buffer is allocated for them.
			if (paramRawData != null && paramRawData.Length > 0)
			{
				result.Algorithm.Parameters.cbData = (uint)paramRawData.Length;
				// The buffer comes from Alloc, so its lifetime is tied to this wrapper and the
				// structure is valid only until it is disposed.
				var dataHangle = Alloc(paramRawData.Length);
				result.Algorithm.Parameters.pbData = (IntPtr)dataHangle;
				Marshal.Copy(paramRawData, 0, result.Algorithm.Parameters.pbData, paramRawData.Length);
			}

			var pubKeyData = PublicKey.EncodedKeyValue.RawData;
			var pubKeyDataLen = pubKeyData.Length;

			result.PublicKey.cbData = (uint)pubKeyDataLen;

			// The key bytes are copied unconditionally; an empty key still allocates a zero-length
			// buffer.
			var pubKeyDataHangle = Alloc(pubKeyDataLen);
			result.PublicKey.pbData = (IntPtr)pubKeyDataHangle;

			Marshal.Copy(pubKeyData, 0, result.PublicKey.pbData, pubKeyDataLen);

			return result;
		}
		#endregion
	}
}
