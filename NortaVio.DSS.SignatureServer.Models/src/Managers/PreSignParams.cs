namespace NortaVio.DSS.SignatureServer.Managers
{
	/// <summary>
	/// Параметры для подготовки к созданию подписи.
	/// </summary>
	public enum PreSignParams
	{
		/// <summary>
		/// Значение хэша.
		/// </summary>
		HashValue,

		/// <summary>
		/// OID открытого ключа подписи.
		/// </summary>
		PublicKeyOid,


		/// <summary>
		/// Сообщение в кодировке BASE64.
		/// </summary>
		EncodedMessage,

		/// <summary>
		/// Поток для записи подписанного документа.
		/// </summary>
		SignedDocumentStream,

		/// <summary>
		/// Документ для подписи.
		/// </summary>
		DocumentContent,

		/// <summary>
		/// Информация о графическом представлении подписи.
		/// </summary>
		SignatureAppearance,

		/// <summary>
		/// XPATH выражение для поиска подписания поддерева XML документа.
		/// </summary>
		XPath,

		/// <summary>
		/// XML документ с подписью для верификации.
		/// </summary>
		SignedXml,

		/// <summary>
		/// Объект для работы с XmlDerived подписью.
		/// </summary>
		PackageDigitalSignatureManager,

		/// <summary>
		/// Пакет для подписания.
		/// </summary>
		Package,

		/// <summary>
		/// Объект для подписи XML.
		/// </summary>
		XmlDigitalSignatureProcessor,

		/// <summary>
		/// Дополнительные параметры для подписи.
		/// </summary>
		SignatureParameters,

		/// <summary>
		/// Сертификат, с помощью которого будет подписан документ.
		/// </summary>
		ClientCertificateRaw,

		/// <summary>
		/// Идентификатор провайдера.
		/// </summary>
		ProviderName,

		/// <summary>
		/// Тип провайдера.
		/// </summary>
		ProviderType,

		/// <summary>
		/// Идентификатор алгоритма хэширования.
		/// </summary>
		HashAlgId,

		/// <summary>
		/// Указывает под индексом подписи будет произведена подпись документа
		/// </summary>
		SignatureIndex,

		/// <summary>
		/// Представление документа с помощью строки
		/// </summary>
		DocumentContentXMLOriginal,

		/// <summary>
		/// Кодировка XML документа
		/// </summary>
		XmlEncoding,

		/// <summary>
		/// Декларация XML документа
		/// </summary>
		XmlDeclaration,
	}
}
