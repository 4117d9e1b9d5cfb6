using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

using NortaVio.DSS.Common;
using NortaVio.DSS.Common.Clients.Rest;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.SignatureServer.Models.Dtos;
using NortaVio.DSS.SignatureServer.Models.Web;
using NortaVio.DSS.SignatureServer.Requests;
using CertificateRequest = NortaVio.DSS.SignatureServer.Models.Web.CertificateRequest;

namespace NortaVio.DSS.SignatureServer.Clients
{
	/// <summary>
	/// подключение и работа с СКДС
	/// </summary>
	public class SignServerClient : RestClientBase
	{
		#region Constants

		/// <summary>
		/// схема аутентификации по умолчанию
		/// </summary>
		private const string DefaultAuthenticationSchemeString = "Bearer";

		#endregion

		/// <summary>
		/// создает экземпляр подключения
		/// </summary>
		/// <param name="options">параметры подключения</param>
		public SignServerClient(RestClientOptions options)
			: base(options, DefaultAuthenticationSchemeString)
		{
		}

		/// <summary>
		/// суффикс базового адреса сервиса
		/// </summary>
		protected override string BaseAddressSuffix
		{
			// Every relative path in this client, including the ones starting with "v2/", is
			// resolved under this suffix.
			get { return "rest/api"; }
		}

		/// <summary>
		/// получить доступные политики подтверждения
		/// </summary>
		/// <param name="accessToken">access token</param>
		/// <returns>доступные политики</returns>
		public async Task<DSSRestPolicyEx> GetPolicyAsync(string accessToken)
		{
			return await ApiGetAsync<DSSRestPolicyEx>("policy/ex", accessToken);
		}

		/// <summary>
		/// создает запрос на сертификат (для браузера) [Депрекейтед]
		/// </summary>
		/// <param name="accessToken">access token</param>
		/// <param name="caId">идентификатор удостоверяющего центра</param>
		/// <param name="content">запрос</param>
		/// <param name="parameters">Параметры запроса на сертификат
		/// <remarks>Устанавливается из сертификата</remarks></param>
		/// <returns>идентификатор запроса в СКДС</returns>
		[Obsolete("Для созданию запросов используйте операцию \"CreateRequestExAsync\".")]
		public async Task<int> CreateClientRequestAsync(string accessToken, int caId, byte[] content, Dictionary<RequestParams, string> parameters)
		{
			var request = new RequestClientCertificate
			{
				AuthorityId = caId,
				CertRequestBase64 = Convert.ToBase64String(content),
				Parameters = parameters
			};

			return await ApiPostAsync<int>("requests/client", request, accessToken);
		}

		/// <summary>
		/// Создает запрос на сертификат на основе уникального имени.
		/// </summary>
		/// <param name="accessToken">Токен для доступа к операции.</param>
		/// <param name="dName">Уникальное имя сертификата.</param>
		/// <param name="pinCode">Код доступа от нового ключа.</param>
		/// <param name="caId">Идентификатор удостоверяющего центра, в котором будет регистрироваться запрос.
		/// <remarks>Должен совпадать с идентификатором в параметрах запроса.</remarks></param>
		/// <param name="parameters">Параметры запроса.
		/// <remarks>Должен содержать запись о шаблоне сертификата, по которому будет зарегистрирован сертификат. 
		/// Также может содержать дополнительные параметры. Заполнение записи о ключе доступно в клиенте только в режиме дополнительного распознавания.</remarks></param>
		/// <returns>Информация о созданном запросе.</returns>
		public async Task<int> CreateRequestExAsync(string accessToken, string dName, string pinCode, int caId, Dictionary<RequestParams, string> parameters)
		{
			var request = new CertificateRequest
			{
				AuthorityId = caId,
				PinCode = pinCode,
				RawDistinguishedName = dName,
				Parameters = parameters
			};

			return (await ApiPostAsync<DSSCertRequestEx>("requests", request, accessToken)).ID;
		}

		/// <summary>
		/// устанавливает значение статуса заявки
		/// </summary>
		/// <param name="accessToken">access token</param>
		/// <param name="status">новый статус заявки</param>
		/// <returns>task</returns>
		public async Task SetRequestStatusAsync(string accessToken, RequestStatus status)
		{
			// отсоединяемся от переданного объекта, чтобы 
			// не зашивать в URI параметры запроса 
			var requestType = status.Type;
			var requestId = status.ID;

			// The request type and id are read into locals first, so they still pick the URI after
			// the object's own fields are overwritten.
			status.Type = CARequestTypeEnum.ctRegistration;
			// These placeholders are sent instead of the real values, and the caller's status
			// object stays modified once the call returns.
			status.ID = "-1";

			string uri;

			switch (requestType)
			{
				case CARequestTypeEnum.ctRegistration:

					// Example: requestId "42" gives "requests/42/status".
					uri = string.Concat("requests/", requestId, "/status");

					break;

				case CARequestTypeEnum.ctRevocation:

					uri = string.Concat("requests/revokerequests/", requestId, "/status");

					break;

				default:

					// Only registration and revocation requests have a status endpoint; any other
					// type fails here before a request is sent.
					throw new ArgumentOutOfRangeException("requestType");
			}

			await ApiPostAsync(uri, status, accessToken);
		}

		/// <summary>
		/// получить заявки на сертификат
		/// </summary>
		/// <param name="accessToken">access token</param>
		/// <returns>информация о заявках</returns>
		public async Task<IList<DSSCertRequestEx>> GetRequestsAsync(string accessToken)
		{
			return await ApiGetAsync<IList<DSSCertRequestEx>>("requests", accessToken);
		}

		/// <summary>
		/// получить заявку на сертификат
		/// </summary>
		/// <param name="accessToken">access token</param>
		/// <param name="id">идентификатор заявки</param>
		/// <returns>информация о заявке</returns>
		public async Task<DSSCertRequestEx> GetRequestAsync(string accessToken, int id)
		{
			return await ApiGetAsync<DSSCertRequestEx>(string.Concat("requests/", id), accessToken);
		}

		/// <summary>
		/// получить содержимое запроса на сертификат
		/// </summary>
		/// <param name="accessToken">access token</param>
		/// <param name="id">идентификатор запроса на сертификат</param>
		/// <param name="requestType">тип запроса на сертификат</param>
		/// <param name="caId">идентификатор удостоверяющего центра</param>
		/// <param name="format">формат запроса на сертификат</param>
		/// <returns>содержимое запроса на сертификат</returns>
		public async Task<string> GetRequestContentAsync(
			string accessToken,
			string id,
			CARequestTypeEnum requestType,
			int caId,
			DSSCertificateFormatEnum format)
		{
			string uri;

			switch (requestType)
			{
				case CARequestTypeEnum.ctRegistration:

					// The format enum is sent as its integer value. Example: id "7", a format
					// equal to 1 and caId 3 give "requests/7/content?format=1&authorityId=3".
					uri = string.Concat("requests/", id, "/content?format=", (int)format, "&authorityId=", caId);

					break;

				case CARequestTypeEnum.ctRevocation:

					// Same query string as for registration, sent under the revocation request
					// path.
					uri = string.Concat("requests/revokerequests/", id, "/content?format=", (int)format, "&authorityId=", caId);

					break;

				default:

					throw new ArgumentOutOfRangeException("requestType");
			}

			return await ApiGetAsync<string>(uri, accessToken);
		}

		/// <summary>
		/// удаляет заявку на сертификат
		/// </summary>
		/// <param name="accessToken">access token</param>
		/// <param name="id">идентификатор заявки</param>
		/// <returns>task</returns>
		public async Task DeleteRequestAsync(string accessToken, int id)
		{
			// Deletion is sent as a POST with an empty body to the item path, not as an HTTP
			// DELETE.
			await ApiPostAsync(string.Concat("requests/", id), null, accessToken);
		}

		/// <summary>
		/// добавляет сертификат
		/// </summary>
		/// <param name="accessToken">access token</param>
		/// <param name="certificateBase64">сертификат в кодировке base64</param>
		/// <param name="isServerSideCertificate">признак, что сертификат 
		/// принадлежит пользователю-службе или текущему пользователю</param>
		/// <param name="cspId">идентификатор ключевого носителя</param>
		/// <param name="userId">идентификатор пользователя</param>
		/// <returns>установленный сертификат</returns>
		public async Task<DSSCertificateEx> InstallCertificateBase64Async(
			string accessToken,
			string certificateBase64,
			bool isServerSideCertificate,
			Guid? cspId,
			string userId = null)
		{
			// cspId is accepted but never placed in the request, so it has no effect on what is
			// sent.
			var request = new InstallCertificateRequest
			{
				Certificate = certificateBase64,
				UserId = userId,
				IsServerSideCertificate = isServerSideCertificate,
			};

			return await ApiPostAsync<DSSCertificateEx>("certificates", request, accessToken);
		}

		/// <summary>
		/// добавляет сертификат
		/// </summary>
		/// <param name="accessToken">access token</param>
		/// <param name="certificateBase64">сертификат в кодировке base64</param>
		/// <returns>установленный сертификат</returns>
		public async Task<DSSCertificateEx> InstallCertificateExternalAsync(
			string accessToken,
			string certificateBase64)
		{
			var request = new InstallCertificateRequest
			{
				Certificate = certificateBase64,
				UserId = null,
			};

			return await ApiPostAsync<DSSCertificateEx>("certificatesex", request, accessToken);
		}

		/// <summary>
		/// импортирует pfx с сертификатом и базовым контейнером
		/// </summary>
		/// <param name="accessToken">access token</param>
		/// <param name="pfx">хранилище pfx</param>
		/// <param name="password">пароль</param>
		/// <returns>установленный сертификат</returns>
		public async Task<DSSCertificateEx> ImportPfxAsync(string accessToken, byte[] pfx, string password)
		{
			var request = new InstallCertificateFromPfxRequest { Pfx = pfx, Password = password };

			return await ApiPostAsync<DSSCertificateEx>("certificates/pfx", request, accessToken);
		}

		/// <summary>
		/// получает информацию о сертификатах
		/// </summary>
		/// <param name="accessToken">access token</param>
		/// <returns>информация о сертификатах</returns>
		public async Task<IList<DSSCertificateEx>> GetCertificatesAsync(string accessToken)
		{
			return await ApiGetAsync<List<DSSCertificateEx>>("certificates", accessToken);
		}

		/// <summary>
		/// получает информацию о сертификате
		/// </summary>
		/// <param name="accessToken">access token</param>
		/// <param name="id">идентификатор сертификата</param>
		/// <returns>информацию о сертификате</returns>
		public async Task<DSSCertificateEx> GetCertificateAsync(string accessToken, int id)
		{
			return await ApiGetAsync<DSSCertificateEx>(string.Concat("certificates/", id), accessToken);
		}

		/// <summary>
		/// получить содержимое сертификата
		/// </summary>
		/// <param name="accessToken">access token</param>
		/// <param name="id">идентификатор сертификата</param>
		/// <param name="format">формат сертификата</param>
		/// <returns>содержимое сертификата</returns>
		public async Task<string> GetCertificateContentAsync(string accessToken, int id, DSSCertificateFormatEnum format)
		{
			return await ApiGetAsync<string>(string.Concat("certificates/", id, "/content?format=", (int)format), accessToken);
		}

		/// <summary>
		/// установить значение свойства для сертификата
		/// </summary>
		/// <param name="accessToken">access token</param>
		/// <param name="id">идентификатор сертификата</param>
		/// <param name="property">новое значение свойства</param>
		/// <returns>task</returns>
		public async Task SetCertificatePropertyAsync(string accessToken, int id, CertificateProperty property)
		{
			// Property types not listed below are silently ignored and nothing is sent.
			switch (property.PropertyType)
			{
				// default
				case CertificatePropertyType.cpDefault:

					// The cast throws InvalidCastException unless Value holds a bool. A null Value
					// throws NullReferenceException.
					var defaultProperty = new DefaultProperty { Default = (bool)property.Value };

					await ApiPostAsync(string.Concat("certificates/", id, "/default"), defaultProperty, accessToken);

					break;

				// friendly name
				case CertificatePropertyType.cpFriendlyName:

					// Value must be a string or null; any other type throws InvalidCastException.
					var friendlyNameProperty = new FriendlyNameProperty { FriendlyName = (string)property.Value };

					await ApiPostAsync(string.Concat("certificates/", id, "/friendlyname"), friendlyNameProperty, accessToken);

					break;

				// pin
				case CertificatePropertyType.cpPin:

					// Value must be a PinInfo. Its Pin goes out as the old PIN and NewPin as the
					// replacement.
					var pinInfo = (PinInfo)property.Value;

					var request = new ChangePinOperationInput
					{
						OldPin = pinInfo.Pin,
						NewPin = pinInfo.NewPin
					};

					await ApiPostAsync(string.Concat("certificates/", id, "/pin"), request, accessToken);
					break;

				// status
				case CertificatePropertyType.cpStatus:

					// The status object is posted as it is, without being wrapped.
					var status = (CertificateStatus)property.Value;

					await ApiPostAsync(string.Concat("certificates/", id, "/status"), status, accessToken);

					break;
			}
		}

		/// <summary>
		/// получить заявки на аннулирование сертификата
		/// </summary>
		/// <param name="accessToken">access token</param>
		/// <param name="certId">идентификатор аннулируемого сертификата</param>
		/// <returns>информация о заявках</returns>
		public async Task<IList<DSSRevRequest>> GetRevokeRequestsAsync(string accessToken, int certId)
		{
			return await ApiGetAsync<List<DSSRevRequest>>(string.Concat("certificates/", certId, "/revokerequests"), accessToken);
		}

		/// <summary>
		/// удалить сертификат из хранилища
		/// </summary>
		/// <param name="accessToken">accessToken</param>
		/// <param name="id">идентификатор сертификата</param>
		/// <returns>task</returns>
		public async Task DeleteCertificateAsync(string accessToken, int id)
		{
			// Same POST-without-body convention as request deletion.
			await ApiPostAsync(string.Concat("certificates/", id), null, accessToken);
		}

		/// <summary>
		/// удалить архивный сертификат из хранилища
		/// </summary>
		/// <param name="accessToken">accessToken</param>
		/// <param name="id">идентификатор сертификата</param>
		/// <returns>task</returns>
		public async Task DeleteCertificateArchivedKeyAsync(string accessToken, int id)
		{
			// Goes to the v2 archived-certificate route, not the plain "certificates/" path.
			await ApiPostAsync(string.Concat("v2/certificates/archived/", id), null, accessToken);
		}

		/// <summary>
		/// подпись данных
		/// </summary>
		/// <param name="accessToken">access token</param>
		/// <param name="document">подписываемый документ</param>
		/// <param name="signatureType">тип подписи</param>
		/// <param name="certificateId">идентификатор сертификата</param>
		/// <param name="pinCode">pin-код доступа к ключу</param>
		/// <param name="signatureParams">параметры подписи</param>
		/// <returns>подпись</returns>
		public async Task<byte[]> SignDocumentAsync(
			string accessToken,
			byte[] document,
			SignatureType signatureType,
			int certificateId,
			string pinCode,
			Dictionary<SignatureParams, string> signatureParams = null
		)
		{
			var request = new Document
			{
				Content = document,
				Signature = new DocumentSignature
				{
					CertificateId = certificateId,
					Type = signatureType,
					Parameters = signatureParams,
					PinCode = pinCode
				}
			};
			// The response is deserialized straight into a byte array holding the signature.
			return await ApiPostAsync<byte[]>("documents", request, accessToken);
		}

		/// <summary>
		/// Signs a set of documents in one call, all with the same certificate, PIN and signature
		/// parameters. Throws if documents is null.
		/// </summary>
		public async Task<DSSSignDocumentResponse> SignDocumentsAsync(
			string accessToken,
			List<byte[]> documents,
			SignatureType signatureType,
			int certificateId,
			string pinCode,
			Dictionary<SignatureParams, string> signatureParams = null
		)
		{
			// Each byte array is wrapped as its own document content, in the order given.
			var docs = new List<DocumentContent>(documents.Select(d => new DocumentContent() { Content = d }));
			var request = new DocumentPackage
			{
				Documents = docs,
				Signature = new DocumentSignature
				{
					CertificateId = certificateId,
					Type = signatureType,
					Parameters = signatureParams,
					PinCode = pinCode
				}
			};
			return await ApiPostAsync<DSSSignDocumentResponse>("documents/packagesignature", request, accessToken);
		}

		/// <summary>
		/// улучшить подпись данных
		/// </summary>
		/// <param name="accessToken">access token</param>
		/// <param name="document">улучшаемый документ</param>
		/// <param name="signatureType">требуемый тип подписи</param>
		/// <param name="signatureParams">параметры подписи</param>
		/// <returns>улучшенная подпись</returns>
		public async Task<byte[]> EnhanceSignatureAsync(
			string accessToken,
			byte[] document,
			SignatureType signatureType,
			Dictionary<SignatureParams, string> signatureParams = null
		)
		{
			// No certificate or PIN is set, so enhancing works only on the signature already in
			// the document.
			var request = new Document
			{
				Content = document,
				Signature = new DocumentSignature
				{
					Type = signatureType,
					Parameters = signatureParams,
				}
			};
			return await ApiPostAsync<byte[]>("documents/enhancesignature", request, accessToken);
		}

		/// <summary>
		/// Encrypts a document for the given recipient certificates. certificates must not be null,
		/// while additionalParams may be null.
		/// </summary>
		public async Task<byte[]> EncryptDocumentAsync(string accessToken, byte[] document,
			EncryptionType type,
			IList<byte[]> certificates,
			IDictionary<string, string> additionalParams
		)
		{
			var request = new Document
			{
				Content = document,
				Encryption = new DocumentEncryption
				{
					Type = type,
					Parameters = additionalParams?.ToDictionary(pair => pair.Key, pair => pair.Value),
					Certificates = certificates.ToList(),
				},
			};
			return await ApiPostAsync<byte[]>("documents/encrypt", request, accessToken);
		}

		public async Task<DSSDecryptDocumentResponse> DecryptDocumentAsync(string accessToken, byte[] encryptedDocument, EncryptionType type, int certificateId, string pinCode)
		{
			var request = new Document
			{
				Content = encryptedDocument,
				Decryption = new DocumentDecryption
				{
					CertificateId = certificateId,
					Type = type,
					PinCode = pinCode
				},
			};

			// Certificate id 0 means the caller doesn't yet know the certificate. The document is
			// only parsed, and the response lists the ids of the certificates that can decrypt it.
			if (certificateId == 0)
			{
				// Here the response carries only CertificatesIDs and Result stays unset.
				var idList = await ApiPostAsync<List<int>>("documents/decrypt/parse", request, accessToken);
				return new DSSDecryptDocumentResponse() { CertificatesIDs = idList };
			}
			else
			{
				// Here the response carries only the decrypted content and CertificatesIDs stays
				// unset.
				var result = await ApiPostAsync<byte[]>("documents/decrypt", request, accessToken);
				return new DSSDecryptDocumentResponse() { Result = result };
			}
		}

		/// <summary>
		/// Сбрасывает количество попыток ввода пин-кода.
		/// </summary>
		/// <param name="accessToken">Access token.</param>
		/// <param name="certificateId">Идентификатор сертификата.</param>
		/// <returns>Выполнение задачи в асинхронном режиме.</returns>
		public async Task ResetPinAttemptsAsync(
			string accessToken,
			int certificateId)
		{
			await ApiPostAsync($"certificates/{certificateId}/pin/reset", null, accessToken);
		}

		/// <summary>
		/// Проверяет пин-код доступа к сертификату.
		/// </summary>
		/// <param name="accessToken">Access token.</param>
		/// <param name="certificateId">Идентификатор сертификата.</param>
		/// <param name="pin">Пин-код доступа к сертификату.</param>
		/// <param name="checkAttempts">Признак необходимости проверки количества
		/// попыток ввода пин-кода доступа.</param>
		/// <returns>Информация о результате проверки пин-кода доступа.</returns>
		public async Task<ValidatePinResult> CheckPinAsync(
			string accessToken,
			int certificateId,
			string pin,
			bool checkAttempts = true)
		{
			var request = new ValidatePinRequest
			{
				CheckAttempts = checkAttempts,
				Pin = pin
			};

			// The endpoint is the same in both branches, but the response shape depends on
			// checkAttempts. With the check on it returns a full result object.
			if (checkAttempts)
			{
				return await ApiPostAsync<ValidatePinResult>(
					$"certificates/{certificateId}/pin/check",
					request,
					accessToken);
			}

			// With the check off the service answers with a bare bool, which is wrapped here so
			// that only IsValid gets set.
			return new ValidatePinResult
			{
				IsValid = await ApiPostAsync<bool>(
					$"certificates/{certificateId}/pin/check",
					request,
					accessToken)
			};
		}

		/// <summary>
		/// Создает запрос на операцию подписи/подтверждения подписи документа.
		/// </summary>
		/// <param name="accessToken">Токен для доступа к операции.</param>
		/// <param name="request">Данные запроса:<br />
		/// Данные входящего потока.<br />
		/// Действия, которые требуется выполнить в рамках операции.<br />
		/// Параметры операции.<br />
		/// Дополнительные параметры.<br />
		/// Используемый сертификат.<br />
		/// URL для возврата результата выполнения операции.</param>
		/// <returns>Информация о создании операции.</returns>
		public async Task<CreateSignatureOperationOutput> CreateSignatureOperationAsync(
			string accessToken,
			CreateSignatureOperationInput request)
		{
			return await ApiPostAsync<CreateSignatureOperationOutput>(
				"v2/signature",
				request,
				accessToken);
		}

		/// <summary>
		/// Создает запрос на операцию расшифрования документа.
		/// </summary>
		/// <param name="accessToken">Токен для доступа к операции.</param>
		/// <param name="request">Данные запроса:<br />
		/// Данные входящего потока.<br />
		/// Действия, которые требуется выполнить в рамках операции.<br />
		/// Параметры операции.<br />
		/// Дополнительные параметры.<br />
		/// Используемый сертификат.<br />
		/// URL для возврата результата выполнения операции.</param>
		/// <returns>Информация о создании операции.</returns>
		public async Task<CreateSignatureOperationOutput> CreateDecryptOperationAsync(
			string accessToken,
			CreateDecryptionOperationInput request)
		{
			// The decryption operation reuses the signature operation's output type.
			return await ApiPostAsync<CreateSignatureOperationOutput>(
				"v2/decryption",
				request,
				accessToken);
		}

		/// <summary>
		/// Выгружает связку ключей сертификата в формате PKCS#12.
		/// </summary>
		/// <param name="accessToken">Токен для доступа к операции.</param>
		/// <param name="request">Данные запроса:<br />
		/// Пароль для доступа к контейнеру в файле PKCS#12.<br />
		/// Пин-код доступа к ключевому носителю.<br />
		/// Идентификатор сертификата.<br />
		/// Дополнительные параметры.<br />
		/// URL для возврата результата выполнения операции.</param>
		/// <returns>Информация о выгрузке связки ключей сертификата.</returns>
		public async Task<ExportCertificateClientKeyOperationResult> ExportToPfxAsync(
			string accessToken,
			ExportCertificateClientKeyOperationInput request)
		{
			return await ApiPostAsync<ExportCertificateClientKeyOperationResult>(
				"certificates/client/pfx",
				request,
				accessToken);
		}

		/// <summary>
		/// Архивирует сертификат.
		/// </summary>
		/// <param name="accessToken">Токен для доступа к операции.</param>
		/// <param name="request">Данные запроса:<br />
		/// Идентификаторы сертификатов.<br />
		/// URL для возврата результата выполнения операции.</param>
		/// <returns>Выполнение задачи в асинхронном режиме.</returns>
		public async Task ArchiveCertificateKeyAsync(
			string accessToken,
			ArchiveCertificateKeyOperationInput request)
		{
			// Archiving sends no result back, so only a failed call is reported.
			await ApiPostAsync("v2/certificates/archive", request, accessToken);
		}
	}
}
