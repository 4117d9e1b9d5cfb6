using NortaVio.DSS.Common.Service;
using NortaVio.DSS.SignatureServer.Models.Dtos;

namespace NortaVio.DSS.SignatureServer.Validation
{
	/// <summary>
	/// Результат валидации запроса на разбор зашифрованного сообщения
	/// </summary>
	public class ValidatedDecryptParseRequest : ValidatedEndpointRequest<DecryptParseOperationInput>
	{
		/// <summary>
		/// Encryption type found while parsing the encrypted message.
		/// </summary>
		public EncryptionType Type { get; set; }
	}
}
