/*
 * Validated form of a client-key export request, holding the Certificate, the Key, a separate
 * ArchivedKey and the PIN.
 */
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.SignatureServer.Requests;

namespace NortaVio.DSS.SignatureServer.Validation
{
	public class ValidatedExportCertificateClientKeyRequest : ValidatedEndpointRequest<RequestExportCertificateClientKey>
	{
		public Certificate Certificate { get; set; }

		public Key Key { get; set; }

		public Key ArchivedKey { get; set; }

		public string Pin { get; set; }
	}
}
