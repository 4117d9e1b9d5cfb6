/*
 * Validated form of a request to delete an archived certificate key, holding the certificate ID,
 * the Certificate entity and the Key.
 */
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.SignatureServer.Models.Dtos;

namespace NortaVio.DSS.SignatureServer.Validation
{
	public class ValidatedDeleteCertificateKeyArchivedRequest : ValidatedEndpointRequest<DeleteCertificateKeyArchivedOperationInput>
	{
		public int CertificateId { get; set; }

		public Certificate Certificate { get; set; }

		public Key Key { get; set; }
	}
}
