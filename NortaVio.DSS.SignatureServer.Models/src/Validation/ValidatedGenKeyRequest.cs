/*
 * Validated form of a key generation request. The gen-key notifications read AlgId, Oid (skipped
 * when null), CryptProvider's name and type, and a FRIENDLY_NAME setting from ProviderDescription.
 * They report CryptProvider.Type, not the separate ProviderType field.
 */
using System.Security;
using System.Security.Cryptography;
using NortaVio.DSS.Common.Cryptography.Data;
using NortaVio.DSS.Common.Cryptography.Interfaces;
using NortaVio.DSS.SignatureServer.Models.Dtos;

namespace NortaVio.DSS.SignatureServer.Validation
{
	/// <summary>
	/// Результат валидации запроса на генерацию ключа
	/// </summary>
	public class ValidatedGenKeyRequest : ValidatedEndpointRequest<GenKeyOperationInput>
	{
		public uint AlgId { get; set; }

		public uint ProviderType { get; set; }

		public string Oid { get; set; }

		public string PinCode { get; set; }

		public int EnrollId { get; set; }

		public System.Security.Cryptography.Oid SignatureAlgorithm { get; set; }

		public IDSSCryptProvider CryptProvider { get; set; }

		public NortaVioviderDescription ProviderDescription { get; set; }

		public int KeyLength { get; set; }
	}
}
