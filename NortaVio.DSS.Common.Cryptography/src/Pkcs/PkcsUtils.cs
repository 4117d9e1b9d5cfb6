using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using NortaVio.DSS.Common.Cryptography.Native;
using NortaVio.DSS.Common.Cryptography.Properties;
using NortaVio.DSS.Common.Utils.Native;

namespace NortaVio.DSS.Common.Cryptography.Pkcs
{
	/// <summary>
	///     Утилитарный класс оберток методов для работы с CMS (PKCS#7)
	/// </summary>
	public static class PkcsUtils
	{
		private const uint CALG_RSA_KEYX = 0xA400;
		private const uint CALG_DH_SF = 0xAA01;
		private const uint CALG_DH_EPHEM = 0xAA02;
		/// <summary>
		/// This HRESULT is returned by CryptMsgGetParam when the requested attribute set is absent.
		/// </summary>
		private const uint CRYPT_E_ATTRIBUTES_MISSING = 0x8009100F;

		private static volatile int isCmsSupported = -1;

		/// <summary>
		///     Выравнивает длину по длине в байтах машинного слова (8 байт)
		/// </summary>
		/// <param name="length">Длина</param>
		/// <returns>Выровненная длина</returns>
		public static uint AlignedLength(uint length)
		{
			return (length + 7) & ~7U;
		}

		/// <summary>
		///     Определяет тип получателя по алгоритму открытого ключа сертификата
		/// </summary>
		/// <param name="certificate">Сертификат получателя</param>
		/// <returns>Тип получателя</returns>
		public static RecipientInfoType GetRecipientInfoType(X509Certificate2 certificate)
		{
			var r = RecipientInfoType.Unknown;
			if (certificate != null)
			{
				// The CryptoAPI algorithm id is derived from the public key OID. The GOST key OIDs
				// are checked first by string, and only RSA and DH are decided by this id.
				var algId = NativeMethods.OidToAlgId(certificate.PublicKey.Oid.Value);
				var signAlg = certificate.GetKeyAlgorithm();

				// ГОСТ Р 34.10-2001 (обмен)
				// ГОСТ Р 34.10-2012-256 (обмен)
				// ГОСТ Р 34.10-2012-512 (обмен)
				if ("1.2.643.2.2.19".Equals(signAlg) ||
				    "1.2.643.7.1.1.1.1".Equals(signAlg) ||
				    "1.2.643.7.1.1.1.2".Equals(signAlg))
				{
					r = RecipientInfoType.KeyTransport;
				}
				// RSA (обмен)
				else if (algId == CALG_RSA_KEYX)
				{
					r = RecipientInfoType.KeyTransport;
				}
				// Диффи-Хеллман (согласование)
				else if (algId == CALG_DH_SF ||
				         algId == CALG_DH_EPHEM)
				{
					r = RecipientInfoType.KeyAgreement;
				}
				else
				{
					r = RecipientInfoType.Unknown;
				}
			}

			return r;
		}

		/// <summary>
		///     Создает глубокую копию коллекции CmsRecipientCollection
		/// </summary>
		/// <param name="other">CmsRecipientCollection</param>
		/// <returns>глубокая копия otherCmsRecipientCollection</returns>
		public static CmsRecipientCollection DeepCopyRecipients(CmsRecipientCollection other)
		{
			var recipients = new CmsRecipientCollection();
			foreach (var recipient in other)
			{
				// Each certificate is re-created as a new X509Certificate2, so the copy does not
				// share certificate objects with the source collection.
				recipients.Add(new CmsRecipient(recipient.RecipientIdentifierType,
					new X509Certificate2(recipient.Certificate)));
			}

			return recipients;
		}

		/// <summary>
		///     Создает глубокую копию объекта CryptographicAttributeObjectCollection
		/// </summary>
		/// <param name="other">Коллекция объектов аттрибутов</param>
		/// <returns>Копия коллекции объектов аттрибутов</returns>
		public static CryptographicAttributeObjectCollection DeepCopyAttributes(
			CryptographicAttributeObjectCollection other)
		{
			var attributes = new CryptographicAttributeObjectCollection();
			foreach (var attribute in other)
			{
				var attr = new CryptographicAttributeObject(attribute.Oid);
				foreach (var data in attribute.Values)
				{
					// Values are rebuilt from their OID and raw bytes, so the copy does not share
					// AsnEncodedData objects with the source.
					attr.Values.Add(new AsnEncodedData(data.Oid, data.RawData));
				}

				attributes.Add(attr);
			}

			return attributes;
		}

		/// <summary>
		///     Создает хранилище и объекты аттрибутов для встраивания в сообщение
		/// </summary>
		/// <param name="attributes">Коллекция объектов аттрибутов</param>
		/// <param name="pCryptAttributes">Указатель на хранилище объектов аттрибутов</param>
		public static void CreateCryptAttributes(CryptographicAttributeObjectCollection attributes,
			out HGlobalSafeHandle pCryptAttributes)
		{
			// Создание копии коллекции объектов аттрибутов
			attributes = DeepCopyAttributes(attributes);
			// По умолчанию хранилище объектов аттрибутов не определено
			pCryptAttributes = HGlobalSafeHandle.InvalidHandle;
			// Если коллекция объектов аттрибутов пуста, то хранилище не создается 
			if (attributes == null || attributes.Count == 0)
				return;

			// Вычисление длины хранилища объектов атрибутов
			uint totalLength = 0;
			// Every block in the storage is rounded up to 8 bytes, so each structure and data area
			// begins on an 8-byte boundary. The size pass and the placement pass must add up the
			// same aligned lengths in the same order, or the writes would run past the allocated
			// totalLength.
			var attrLength =
				AlignedLength((uint) Marshal.SizeOf(typeof(I_CRYPT_ATTRIBUTE)));
			// The stride between CRYPTOAPI_BLOB slots is this aligned size, not the raw struct
			// size. It must match the step used when p advances.
			var valueLength =
				AlignedLength((uint) Marshal.SizeOf(typeof(CRYPTOAPI_BLOB)));
			// Длина хранилища содержит суммарную длину всех непустых объектов 
			// атрибутов и всех закодированных значений каждого атрибута
			foreach (var attribute in attributes)
			{
				// Длина объекта атрибута
				totalLength = checked(totalLength + attrLength);
				// Длина OID атрибута
				totalLength = checked(totalLength + AlignedLength((uint) (attribute.Oid.Value.Length + 1)));
				// Each value reserves a blob slot plus its aligned encoded bytes. An empty value
				// still reserves its slot, which adds 8-aligned struct size and 0 data bytes.
				foreach (var data in attribute.Values)
				{
					// Длина значения атрибута
					totalLength = checked(totalLength + valueLength);
					// Длина закодированного значения атрибута
					totalLength = checked(totalLength + AlignedLength((uint) data.RawData.Length));
				}
			}

			// Выделение памяти под хранилище объектов атрибутов
			pCryptAttributes = new HGlobalSafeHandle(checked((int) totalLength));

			// Указатель на начало хранилища
			var current = pCryptAttributes.DangerousGetHandle();

			// Начало блока по размещению закодированных значений атрибутов
			// Данный указатель будет обновляться после размещения каждого объекта атрибута
			var nextPlacement = new IntPtr(checked((long) pCryptAttributes.DangerousGetHandle() +
			                                       attrLength * attributes.Count));
			// Обработка атрибутов
			foreach (var attribute in attributes)
			{
				// Смещение на байты, необходимые для хранения OID атрибута 
				// (начало OID атрибута)
				var oidPtr = nextPlacement;
				// The buffer is one byte longer than the OID and starts zeroed, so after the ASCII
				// copy the last byte is the null terminator expected by pszObjId.
				var oidBytes = new byte[checked(attribute.Oid.Value.Length + 1)];
				
				// The value blob array starts right after the OID string, rounded up to 8 bytes.
				// For example, the OID "1.2.840.113549.1.9.3" is 20 characters, takes 21 bytes
				// with the terminator and reserves 24.
				var blobPtr = new IntPtr(checked((long) oidPtr+AlignedLength((uint) oidBytes.Length)));
				
				// Адрес указателя на OID атрибута
				var ppszObjId = new IntPtr(checked((long) current +
				                                   (long) Marshal.OffsetOf(typeof(I_CRYPT_ATTRIBUTE),
					                                   "pszObjId")));
				// Поместить указатель на OID атрибута в хранилище
				Marshal.WriteIntPtr(ppszObjId, oidPtr);
				// Поместить количество объектов атрибута в хранилище
				Marshal.WriteInt32(
					new IntPtr(checked((long) current + (long) Marshal.OffsetOf(typeof(I_CRYPT_ATTRIBUTE),
						"cValue"))), attribute.Values.Count);
				// Поместить в хранилище указатель на начало объектов атрибута
				Marshal.WriteIntPtr(
					new IntPtr(checked((long) current + (long) Marshal.OffsetOf(typeof(I_CRYPT_ATTRIBUTE),
						"rgValue"))), blobPtr);
				// Добавить строку OID в хранилище
				Encoding.ASCII.GetBytes(attribute.Oid.Value, 0, attribute.Oid.Value.Length, oidBytes, 0);
				// The copy includes that trailing zero, so the native side sees a null-terminated
				// ANSI string.
				Marshal.Copy(oidBytes, 0, oidPtr, oidBytes.Length);

				// Начало области по размещению закодированных данных значений атрибута
				// Данный указатель будет обновляться после размещения каждого объекта атрибута
				var valueDataPtr = new IntPtr(
					checked((long) blobPtr +
					        attribute.Values.Count * (long) valueLength)
				);

				// Обработка каждого значения атрибута
				foreach (var data in attribute.Values)
				{
					// Layout per attribute: OID string, then cValue blob slots, then the encoded
					// data of each non-empty value, all aligned. The I_CRYPT_ATTRIBUTE headers sit
					// together at the start, in the same order as the collection.
					var rawData = data.RawData;

					// Если длина данных атрибута не нулевая
					if (rawData.Length != 0)
					{
						// Поместить длину закодированных данных
						Marshal.WriteInt32(
							new IntPtr(checked((long) blobPtr + (long) Marshal.OffsetOf(typeof(CRYPTOAPI_BLOB),
								"cbData"))), rawData.Length);
						// Поместить указатель на данные
						Marshal.WriteIntPtr(
							new IntPtr(checked((long) blobPtr + (long) Marshal.OffsetOf(typeof(CRYPTOAPI_BLOB),
								"pbData"))), valueDataPtr);

						// Добавить списку хранилища закодированные данные
						Marshal.Copy(rawData, 0, valueDataPtr, rawData.Length);
						// Advancing by the aligned length keeps the next data block on an 8-byte
						// boundary. After the last value, valueDataPtr is where the next attribute's
						// OID begins.
						valueDataPtr = new IntPtr(checked((long) valueDataPtr +
						                              AlignedLength((uint) rawData.Length)));
					}

					// blobPtr advances for every value, including empty ones, so blob slot i always
					// belongs to value i and cValue stays consistent with the slots.
					blobPtr = new IntPtr(checked((long) blobPtr + valueLength));
				}

				// Переход в хранилище в конец текущего блока для размещения следующего
				current = new IntPtr(checked((long) current + attrLength));
				// Обновление указателя для размещения закодированных значений следующего атрибута
				nextPlacement = valueDataPtr;
			}
		}

		/// <summary>
		///     Возвращает версию сообщения PKCS7
		/// </summary>
		/// <param name="safeCryptMsgHandle">Дескриптор сообщения</param>
		/// <returns>Версию сообщения</returns>
		public static uint GetVersion(SafeCryptMsgHandle safeCryptMsgHandle)
		{
			var b = GetMsgParam(safeCryptMsgHandle, (uint) CMSG_TYPE.CMSG_VERSION_PARAM, 0);
			// CMSG_VERSION_PARAM is returned as a 4-byte DWORD, which is read as little-endian.
			return BitConverter.ToUInt32(b, 0);
		}

		/// <summary>
		///     Возвращает алгоритм шифрования содержимого сообщения PKCS7
		/// </summary>
		/// <param name="safeCryptMsgHandle">Дескриптор сообщения</param>
		/// <returns>Описатель алгоритма</returns>
		public static CryptAlgorithmIdentifier GetAlgorithmIdentifier(SafeCryptMsgHandle safeCryptMsgHandle)
		{
			var algorithm = new CryptAlgorithmIdentifier();
			var envelopeAlgorithm =
				GetMsgParam(safeCryptMsgHandle, (uint) CMSG_TYPE.CMSG_ENVELOPE_ALGORITHM_PARAM, 0);
			if (envelopeAlgorithm.Length == 0)
				return algorithm;
			var pHashAlgorithm = NativeMethods.ByteArrayToStructure<CRYPT_ALGORITHM_IDENTIFIER>(envelopeAlgorithm);
			algorithm = new CryptAlgorithmIdentifier(pHashAlgorithm);
			return algorithm;
		}

		/// <summary>
		///     Возвращает контент CMS подписи
		/// </summary>
		/// <param name="msg">Криптографическое сообщение</param>
		/// <returns>Бинарные данные сообщения</returns>
		public static byte[] GetMsgContent(SafeCryptMsgHandle msg)
		{
			return GetMsgParam(msg, (uint) CMSG_TYPE.CMSG_CONTENT_PARAM, 0);
		}

		/// <summary>
		///     Возвращает тип содержимого
		/// </summary>
		/// <param name="safeCryptMsgHandle">Дескриптор результирующего сообщения</param>
		/// <returns>Структура, которая включает строковое представление в формате OID типа содержимого</returns>
		public static Oid GetContentType(SafeCryptMsgHandle safeCryptMsgHandle)
		{
			var contentType = GetMsgParam(safeCryptMsgHandle, (uint) CMSG_TYPE.CMSG_INNER_CONTENT_TYPE_PARAM, 0);
			// crypt32 устанавливает признак конца строки, необходимо отбросить
			if (contentType.Length > 0)
			{
				// The inner content type comes back as a null-terminated ANSI string. Without
				// trimming, the zero byte would become part of the OID value passed to Oid.
				if (contentType[contentType.Length - 1] == '\0')
				{
					var temp = new byte[contentType.Length - 1];
					Array.Copy(contentType, temp, temp.Length);
					contentType = temp;
				}
			}

			var oid = Encoding.ASCII.GetString(contentType);
			return new Oid(oid);
		}

		/// <summary>
		///     Возвращает незащищенные атрибуты
		/// </summary>
		/// <param name="safeCryptMsgHandle">Указатель на хэндл контейнера</param>
		/// <returns>Список атрибутов</returns>
		public static CryptographicAttributeObjectCollection GetUnprotectedAttributes(
			SafeCryptMsgHandle safeCryptMsgHandle
		)
		{
			var attributes = new CryptographicAttributeObjectCollection();

			// Unprotected attributes are optional, so mandatory is false. A message without them
			// yields an empty collection rather than an exception.
			var b = GetMsgParam(safeCryptMsgHandle, (uint) CMSG_TYPE.CMSG_UNPROTECTED_ATTR_PARAM,
				0, false);
			if (b.Length == 0)
				return attributes;

			var cryptAttributes =
				NativeMethods.ByteArrayToStructure<CRYPT_ATTRIBUTES>(b);

			// rgAttr points to a contiguous native array of cAttr CRYPT_ATTRIBUTE structures.
			// Element i is read at rgAttr + i * SizeOf(CRYPT_ATTRIBUTE).
			for (uint i = 0; i < cryptAttributes.cAttr; i++)
			{
				// Получить атрибут по указателю
				var attr = new CryptAttribute(
					(CRYPT_ATTRIBUTE) Marshal
						.PtrToStructure(
							new IntPtr((long) cryptAttributes.rgAttr + i * (long) Marshal.SizeOf(typeof(CRYPT_ATTRIBUTE))),
							typeof(CRYPT_ATTRIBUTE)
						)
				);

				// Скопировать содержимое объекта атрибутов в объект .NET
				var attrValues = new AsnEncodedDataCollection();
				foreach (var val in attr.rgValue)
				{
					var asn = new AsnEncodedData(val.pbData);
					attrValues.Add(asn);
				}

				// Добавить строку в коллекцию
				attributes.Add(new CryptographicAttributeObject(new Oid(attr.pszObjId), attrValues));
			}

			return attributes;
		}

		/// <summary>
		///     Преобразует CERT_ISSUER_SERIAL_NUMBER в
		///     информацию об издателе и серийном номере
		/// </summary>
		/// <param name="pIssuerAndSerial">Издатель и серийный номер</param>
		/// <returns>Структура информации об издателе и серийном номере</returns>
		public static X509IssuerSerial DecodeIssuerSerial(CERT_ISSUER_SERIAL_NUMBER pIssuerAndSerial)
		{
			var sb = new StringBuilder();
			const uint dwStrType = (uint) (CertNameStrTypeAndFlags.CERT_X500_NAME_STR |
			                               CertNameStrTypeAndFlags.CERT_NAME_STR_REVERSE_FLAG);
			// CertNameToStr returns the character count including the terminator, so a result of 1
			// means an empty name and 0 means failure. Both are treated as errors.
			var nameLength = NativeMethods.CertNameToStr((uint) CRYPT_ENCODING.ASN_ENCODING, ref pIssuerAndSerial.Issuer,
				dwStrType, sb, 0);
			if (nameLength <= 1)
			{
				throw new CryptographicException(Marshal.GetLastWin32Error());
			}

			sb.EnsureCapacity((int) nameLength);
			if (NativeMethods.CertNameToStr((uint) CRYPT_ENCODING.ASN_ENCODING, ref pIssuerAndSerial.Issuer,
				    dwStrType, sb, nameLength) <= 1)
			{
				throw new CryptographicException(Marshal.GetLastWin32Error());
			}

			var value = new X509IssuerSerial {IssuerName = sb.ToString()};
			var serial = new byte[pIssuerAndSerial.SerialNumber.cbData];
			Marshal.Copy(pIssuerAndSerial.SerialNumber.pbData, serial, 0, serial.Length);
			// The serial number bytes are passed exactly as stored in the CryptoAPI structure,
			// which is little-endian.
			value.SerialNumber = X509Utils.EncodeHexStringFromInt(serial);
			return value;
		}

		/// <summary>
		///     Проверяет код ошибки CRYPT_E_INVALID_MSG_TYPE
		/// </summary>
		/// <param name="err">Код ошибки</param>
		private static void CheckError(int err)
		{
			// 0x80091004 is CRYPT_E_INVALID_MSG_TYPE, which is passed through silently. Every
			// other error code becomes a CryptographicException.
			if (unchecked((int) 0x80091004) != err)
			{
				throw new CryptographicException(err);
			}
		}

		#region DllImport

		/// <summary>
		///     Получает значение определенного параметра
		///     закодированного сообщениея в указанном буфере
		/// </summary>
		/// <param name="msg">Дескриптор сообщения</param>
		/// <param name="paramType">Тип параметра</param>
		/// <param name="paramIndex">Индекс параметра</param>
		/// <returns>Массив значений определенного закодированного сообщения в указанном буфере</returns>
		public static byte[] GetMsgParam(
			SafeCryptMsgHandle msg,
			uint paramType,
			uint paramIndex
		)
		{
			// This is the standard two-call CryptoAPI pattern. The first call with a null buffer
			// only reports the required size in b, and the second fills a buffer of that size.
			uint b = 0;
			if (NativeMethods.CryptMsgGetParam(msg, paramType, paramIndex, null, ref b) == false)
			{
				// Only CRYPT_E_INVALID_MSG_TYPE is tolerated. Then b stays 0 and the method
				// returns an empty array instead of throwing.
				CheckError(Marshal.GetLastWin32Error());
			}

			var bytes = new byte[b];

			if (NativeMethods.CryptMsgGetParam(msg, paramType, paramIndex, bytes, ref b) == false)
			{
				CheckError(Marshal.GetLastWin32Error());
			}

			return bytes;
		}

		/// <summary>
		///     Получает значение определенного параметра
		///     закодированного сообщениея в указанном буфере
		/// </summary>
		/// <param name="msg">Дескриптор сообщения</param>
		/// <param name="paramType">Тип параметра</param>
		/// <param name="paramIndex">Индекс параметра</param>
		/// <param name="mandatory">Устанавливает "обязательность" существования атрибута</param>
		/// <returns>Массив значений определенного закодированного сообщения в указанном буфере</returns>
		public static byte[] GetMsgParam(
			SafeCryptMsgHandle msg,
			uint paramType,
			uint paramIndex,
			bool mandatory
		)
		{
			uint b = 0;
			if (NativeMethods.CryptMsgGetParam(msg, paramType, paramIndex, null, ref b) == false)
			{
				var err = Marshal.GetLastWin32Error();
				// A missing attribute set is not an error for optional parameters. The caller
				// receives an empty array and must check Length before decoding.
				if (mandatory == false && err == unchecked((int) CRYPT_E_ATTRIBUTES_MISSING))
				{
					return new byte[0];
				}

				CheckError(err);
			}

			var bytes = new byte[b];

			if (NativeMethods.CryptMsgGetParam(msg, paramType, paramIndex, bytes, ref b) == false)
			{
				CheckError(Marshal.GetLastWin32Error());
			}

			return bytes;
		}

		/// <summary>
		///     Получает коллекцию сертификатов из подписанного сообщения
		/// </summary>
		/// <param name="safeCryptMsgHandle">Дескриптор сообщения</param>
		/// <returns>Коллекция сертификатов</returns>
		public static X509Certificate2Collection GetCertificates(SafeCryptMsgHandle safeCryptMsgHandle)
		{
			var certificates = new X509Certificate2Collection();

			var b = GetMsgParam(safeCryptMsgHandle, (uint) CMSG_TYPE.CMSG_CERT_COUNT_PARAM, 0);
			// The count is a DWORD. Indices 0 to count-1 are then requested one by one with
			// CMSG_CERT_PARAM, and empty results are skipped.
			var count = BitConverter.ToUInt32(b, 0);

			for (uint i = 0; i < count; i++)
			{
				var encodedCert = GetMsgParam(safeCryptMsgHandle, (uint) CMSG_TYPE.CMSG_CERT_PARAM, i);
				if (encodedCert.Length > 0)
				{
					var certHandle = NativeMethods.CertCreateCertificateContext((uint) CRYPT_ENCODING.ASN_ENCODING,
						encodedCert, (uint) encodedCert.Length);
					// The X509Certificate2(IntPtr) constructor duplicates the context, so the
					// temporary handle can be released at the end of the using block.
					if ((certHandle == null) || certHandle.IsInvalid)
					{
						throw new CryptographicException(Marshal.GetLastWin32Error());
					}

					using (certHandle)
					{
						certificates.Add(new X509Certificate2(certHandle.DangerousGetHandle()));
					}
				}
			}

			return certificates;
		}

		/// <summary>
		///     Получает атрибут сообщения
		/// </summary>
		/// <param name="safeCryptMsgHandle">Дескриптор сообщения</param>
		/// <param name="paramType">Тип параметра</param>
		/// <param name="index">Индекс параметра</param>
		/// <param name="pvData">Атрибут</param>
		public static void GetParam(SafeCryptMsgHandle safeCryptMsgHandle, uint paramType, uint index,
			out byte[] pvData)
		{
			uint cbData = 0;
			pvData = new byte[] { };

			if (NativeMethods.CryptMsgGetParam(
				    safeCryptMsgHandle, paramType, index, null, ref cbData
				    ) == false)
			{
				var win32Exception = new Win32Exception();
				throw new CryptographicException(string.Format(CultureInfo.CurrentCulture,
					Resources.ErrMsgCryptMsgGetParameterFailed, paramType,
					index, win32Exception.Message, win32Exception.HResult));
			}

			if (cbData == 0)
				return;

			pvData = new byte[cbData];

			if (NativeMethods.CryptMsgGetParam(
				    safeCryptMsgHandle, paramType, index, pvData, ref cbData
				    ) == false)
			{
				var win32Exception = new Win32Exception();
				throw new CryptographicException(string.Format(CultureInfo.CurrentCulture,
					Resources.ErrMsgCryptMsgGetParameterFailed, paramType,
					index, win32Exception.Message, win32Exception.HResult));
			}
		}


		/// <summary>
		/// Метод подготавливает сообщение к декодированию
		/// </summary>
		/// <param name="encodedMessage">Закодированное сообщение</param>
		/// <param name="isDetached">Признак отсоединенной подписи</param>
		/// <param name="originalDocument">Исходный документ для отсоединенной подписи</param>
		/// <returns>Дескриптор сообщения</returns>
		public static SafeCryptMsgHandle OpenToDecode(byte[] encodedMessage, bool isDetached,
			byte[] originalDocument = null)
		{
			var hMsg = Native.NativeMethods.CryptMsgOpenToDecode(
				(uint) CRYPT_ENCODING.ASN_ENCODING,
				(uint) (isDetached ? CryptMsgOpenToDecodeFlags.CMSG_DETACHED_FLAG : 0),
				0,
				IntPtr.Zero,
				IntPtr.Zero,
				IntPtr.Zero);

			if (hMsg == null || hMsg.IsInvalid)
			{
				throw new CryptographicException(Marshal.GetLastWin32Error());
			}

			// The whole encoded message is passed in a single update with fFinal set to true.
			if (Native.NativeMethods.CryptMsgUpdate(hMsg, encodedMessage, (uint) encodedMessage.Length, true) == false)
			{
				throw new CryptographicException(Marshal.GetLastWin32Error());
			}

			// For a detached signature, the signed content is supplied in a second final update
			// after the message itself. Otherwise originalDocument is ignored even when it is
			// given.
			if ((originalDocument != null) &&
			    isDetached &&
			    (Native.NativeMethods.CryptMsgUpdate(hMsg, originalDocument,
				     (uint) originalDocument.Length, true) == false))
			{
				throw new CryptographicException(Marshal.GetLastWin32Error());
					}

					return hMsg;
		}

		/// <summary>
		/// Метод создает структуру цепочки сертификатов начиная с цепочки с 
		/// головного сертификата (проверяемого сертификата), но
		/// исключает из списка корневой сертификат
		/// </summary>
		/// <param name="signerCertificate">Сертификат подписанта</param>
		/// <returns>Сертификаты цепочки без корневого</returns>
		public static X509Certificate2Collection CreateBagOfCertificates(X509Certificate2 signerCertificate)
		{
			var chain = new X509Chain();

			chain.Build(signerCertificate);

			// Only the first status entry is checked for PartialChain. Other chain errors, such as
			// revocation or time validity, do not stop the bag from being built.
			if ((chain.ChainStatus != null) &&
				(chain.ChainStatus.Length > 0) &&
				((chain.ChainStatus[0].Status & X509ChainStatusFlags.PartialChain) == X509ChainStatusFlags.PartialChain))
			{
				throw new Exception("Не удалось построить цепочку.");
			}

			// по умолчанию добавляем только первый сертификат цепочки
			var stopIndex = 1;

			// если количество сертификатов в цепочке > 1, 
			// то добавлем все сертификаты, кроме последнего
			// (корневого сертификата).
			if (chain.ChainElements.Count > 1)
			{
				// For a chain of leaf, intermediate and root (Count 3), stopIndex is 2, so the
				// leaf and the intermediate are returned. A single self-signed certificate (Count
				// 1) keeps stopIndex 1 and is itself returned.
				stopIndex = chain.ChainElements.Count - 1;
			}

			var bagOfCertificates = new X509Certificate2Collection();

			for (var i = 0; i < stopIndex; i++)
			{
				bagOfCertificates.Add(chain.ChainElements[i].Certificate);
			}

			return bagOfCertificates;
		}

		/// <summary>
		///     Добавляет в сообщение сертификаты цепочки, сертификаты из которых
		///     отсутствуют в message
		/// </summary>
		/// <param name="safeCryptMsgHandle">Дескриптор сообщения</param>
		/// <param name="chainOfCerts">Цепочка сертификатов</param>
		/// <returns>Число добавленных сертификатов</returns>
		public static uint AddCertsToMessage(SafeCryptMsgHandle safeCryptMsgHandle,
			X509Certificate2Collection chainOfCerts)
		{
			uint added = 0;
			// Certificates already in the message are compared by thumbprint, so duplicates from
			// the chain are skipped and are not counted in the result.
			var current = GetCertificates(safeCryptMsgHandle);
			foreach (var cert in chainOfCerts)
			{
				// Если этот сертификат не был найден в подписи, то добавить его в messge
				if (current.Find(X509FindType.FindByThumbprint, cert.Thumbprint, false).Count == 0)
				{
					// The blob refers to the encoded bytes held by the certificate's own context.
					// The certificate object must therefore stay alive until CryptMsgControl
					// returns.
					var certificate =
						(CERT_CONTEXT)
						Marshal.PtrToStructure(X509Utils.GetCertContext(cert).DangerousGetHandle(),
							typeof(CERT_CONTEXT));
					var cert_blob = new CRYPTOAPI_BLOB
					{
						cbData = certificate.cbCertEncoded, pbData = certificate.pbCertEncoded
					};

					// CMSG_CTRL_ADD_CERT takes a pointer to a CRYPTOAPI_BLOB, so the struct is
					// marshalled into unmanaged memory first.
					var lpcert_blob = new HGlobalSafeHandle(Marshal.SizeOf(typeof(CRYPTOAPI_BLOB)));
					Marshal.StructureToPtr(cert_blob, lpcert_blob.DangerousGetHandle(), false);

					if (!NativeMethods.CryptMsgControl(safeCryptMsgHandle, 0,
						    (uint) CryptMsgControlType.CMSG_CTRL_ADD_CERT,
						    lpcert_blob.DangerousGetHandle()))
					{
						Marshal.GetLastWin32Error();
						throw new CryptographicException(Marshal.GetLastWin32Error());
					}

					added++;
				}
			}

			return added;
		}

		/// <summary>
		///     Создает закодированное сообщение CryptoAPI, содержащее только сертификаты
		/// </summary>
		/// <param name="certificates">Коллекция сертификатов</param>
		/// <returns>Указатель на закодированное сообщение</returns>
		public static HGlobalSafeHandle CreateEncodedCertBlob(X509Certificate2Collection certificates)
		{
			var certBlob = HGlobalSafeHandle.InvalidHandle;

			// The method works on a copy of the collection, so the number of blobs allocated
			// matches the number written even if the caller changes its collection.
			certificates = new X509Certificate2Collection(certificates);

			if (certificates.Count > 0)
			{
				// The result is a contiguous array of CRYPTOAPI_BLOB, one per certificate in
				// collection order. An empty collection returns InvalidHandle.
				certBlob = new HGlobalSafeHandle(certificates.Count * Marshal.SizeOf(typeof(CRYPTOAPI_BLOB)));
				var p = certBlob.DangerousGetHandle();

				foreach (var cert in certificates)
				{
					var certificate =
						(CERT_CONTEXT)
						Marshal.PtrToStructure(X509Utils.GetCertContext(cert).DangerousGetHandle(),
							typeof(CERT_CONTEXT));
					// Each blob refers to the encoded bytes held by the certificate's own context,
					// as in AddCertsToMessage, so the certificates must stay alive while the blobs
					// are in use.
					var cert_blob = new CRYPTOAPI_BLOB
					{
						cbData = certificate.cbCertEncoded, pbData = certificate.pbCertEncoded
					};
					Marshal.StructureToPtr(cert_blob, p, false);

					p = new IntPtr((long) p + Marshal.SizeOf(typeof(CRYPTOAPI_BLOB)));
				}
			}

			return certBlob;
		}

		/// <summary>
		///     Возвращает информацию о подписанте c удалением этой информации
		///     из результирующего сообщения
		///     с целью произведения замены
		/// </summary>
		/// <param name="hMsg">
		///     Дескриптор результирующего сообщения
		/// </param>
		/// <param name="dwIndex">
		///     Индекс запрашиваемой информации
		/// </param>
		/// <returns>
		///     Структура информации о подписанте
		/// </returns>
		public static CMSG_CMS_SIGNER_INFO GetAndDeleteSignerInfoParam(SafeCryptMsgHandle hMsg, uint dwIndex)
		{
			uint cbData = 0;

			// Прочитать длину требуемого блока информации о подписанте
			if (NativeMethods.CryptMsgGetParam(
				    hMsg, (uint) CMSG_TYPE.CMSG_CMS_SIGNER_INFO_PARAM, dwIndex, null, ref cbData
				    ) == false)
			{
				var win32Exception = new Win32Exception();
				throw new CryptographicException(string.Format(CultureInfo.CurrentCulture,
					Resources.ErrMsgCryptMsgGetParaSignerInfoFailed, win32Exception.Message,
					win32Exception.HResult));
			}

			// A signer info block of size zero is treated as an error, because there would be no
			// structure to marshal.
			if (cbData == 0)
				throw new InvalidOperationException(
					"Получена нулевая длина (cbData) буфера при получении параметра CMSG_CMS_SIGNER_INFO_PARAM криптографического сообщения");

			// Прочитать блок информации о подписанте в буфер
			using (var buf = new HGlobalSafeHandle((int) cbData))
			{
				// The signer info must be read before the signer is deleted. After
				// CMSG_CTRL_DEL_SIGNER, the index no longer refers to the same signer.
				if (NativeMethods.CryptMsgGetParam(
					    hMsg, (uint) CMSG_TYPE.CMSG_CMS_SIGNER_INFO_PARAM, dwIndex, buf, ref cbData
					    ) == false)
				{
					var win32Exception = new Win32Exception();
					throw new CryptographicException(string.Format(CultureInfo.CurrentCulture,
						Resources.ErrMsgCryptMsgGetParaSignerInfoFailed, win32Exception.Message,
						win32Exception.HResult));
				}

				// Удаление информации о подписанте из результирующего сообщения
				// с целью ее дальнейшей замены
				if (NativeMethods.CryptMsgControl(
					    hMsg, 0, (uint) CryptMsgControlType.CMSG_CTRL_DEL_SIGNER, ref dwIndex) == false)
				{
					var win32Exception = new Win32Exception();
					throw new CryptographicException(string.Format(CultureInfo.CurrentCulture,
						Resources.ErrMsgCryptMsgControlDelSignerInfoFailed, dwIndex,
						win32Exception.Message, win32Exception.HResult));
				}

				var signerInfo = Marshal.PtrToStructure<CMSG_CMS_SIGNER_INFO>(buf);
				// The returned structure points into the buffer, so it stays allocated.
				buf.SetHandleAsInvalid();
				return signerInfo;
			}
		}

		/// <summary>
		///     Возвращает информацию о подписанте без удаления этой информации
		///     из результирующего сообщения
		/// </summary>
		/// <param name="hMsg">
		///     Дескриптор результирующего сообщения
		/// </param>
		/// <param name="dwIndex">
		///     Индекс запрашиваемой информации
		/// </param>
		/// <returns>
		///     Структура информации о подписанте
		/// </returns>
		public static CMSG_CMS_SIGNER_INFO GetSignerInfoParam(SafeCryptMsgHandle hMsg, uint dwIndex)
		{
			uint cbData = 0;

			// Прочитать длину требуемого блока информации о подписанте
			if (NativeMethods.CryptMsgGetParam(
				    hMsg, (uint) CMSG_TYPE.CMSG_CMS_SIGNER_INFO_PARAM, dwIndex, null, ref cbData
				    ) == false)
			{
				var win32Exception = new Win32Exception();
				throw new CryptographicException(string.Format(CultureInfo.CurrentCulture,
					Resources.ErrMsgCryptMsgGetParaSignerInfoFailed, win32Exception.Message,
					win32Exception.HResult));
			}

			if (cbData == 0)
				throw new InvalidOperationException(
					"Получена нулевая длина (cbData) буфера при получении параметра CMSG_CMS_SIGNER_INFO_PARAM криптографического сообщения");

			// Прочитать блок информации о подписанте в буфер
			using (var buf = new HGlobalSafeHandle((int) cbData))
			{
				if (NativeMethods.CryptMsgGetParam(
					    hMsg, (uint) CMSG_TYPE.CMSG_CMS_SIGNER_INFO_PARAM, dwIndex, buf, ref cbData
					    ) == false)
				{
					var win32Exception = new Win32Exception();
					throw new CryptographicException(string.Format(CultureInfo.CurrentCulture,
						Resources.ErrMsgCryptMsgGetParaSignerInfoFailed, win32Exception.Message,
						win32Exception.HResult));
				}

				var signerInfo = Marshal.PtrToStructure<CMSG_CMS_SIGNER_INFO>(buf);
				// The returned structure points into the buffer, so it stays allocated.
				buf.SetHandleAsInvalid();
				return signerInfo;
			}
		}

		/// <summary>
		///     Возвращает информацию о неподписанных атрибутах подписанта
		/// </summary>
		/// <param name="hMsg">Дескриптор результирующего сообщения</param>
		/// <param name="dwIndex">Индекс запрашиваемой информации</param>
		/// <returns>Структура информации неподписанных атрибутов</returns>
		public static CRYPT_ATTRIBUTES GetUnauthenticatedAttributes(SafeCryptMsgHandle hMsg, uint dwIndex)
		{
			uint cbUnauthData = 0;
			if (NativeMethods.CryptMsgGetParam(
				    hMsg, (uint) CMSG_TYPE.CMSG_UNAUTH_ATTR_PARAM, dwIndex, null, ref cbUnauthData
				    ) == false)
			{
				var win32Exception = new Win32Exception();
				// A signer without unsigned attributes returns an empty structure with cAttr 0 and
				// a zero rgAttr, rather than an exception.
				if (win32Exception.NativeErrorCode == unchecked((int) CRYPT_E_ATTRIBUTES_MISSING))
				{
					return new CRYPT_ATTRIBUTES {cAttr = 0, rgAttr = IntPtr.Zero};
				}

				throw new CryptographicException(string.Format(CultureInfo.CurrentCulture,
					Resources.ErrMsgCryptMsgGetParaUnauthAttrFailed, win32Exception.Message,
					win32Exception.NativeErrorCode));
			}

			// A reported size of zero is also treated as having no attributes.
			if (cbUnauthData == 0)
				return new CRYPT_ATTRIBUTES {cAttr = 0, rgAttr = IntPtr.Zero};

			// Прочитать неподписанные атрибуты подписанта в буфер
			using (var buf = new HGlobalSafeHandle((int) cbUnauthData))
			{
				if (NativeMethods.CryptMsgGetParam(
					    hMsg, (uint) CMSG_TYPE.CMSG_UNAUTH_ATTR_PARAM, dwIndex, buf, ref cbUnauthData
					    ) == false)
				{
					var win32Exception = new Win32Exception();
					throw new CryptographicException(string.Format(CultureInfo.CurrentCulture,
						Resources.ErrMsgCryptMsgGetParaUnauthAttrFailed, win32Exception.Message,
						win32Exception.NativeErrorCode));
				}

				var attributes = Marshal.PtrToStructure<CRYPT_ATTRIBUTES>(buf);
				// The returned structure points into the buffer, so it stays allocated.
				buf.SetHandleAsInvalid();
				return attributes;
			}
		}
		#endregion
	}
}
