/*
 * Non-generic name for the validation result that carries a ValidatedArchiveCertificateKeyRequest;
 * it adds no members.
 */
using System.ComponentModel.DataAnnotations;
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.SignatureServer.Requests;

namespace NortaVio.DSS.SignatureServer.Validation
{
	public class ValidatedArchiveCerificateKeyResult : EndpointRequestValidationResult<ValidatedArchiveCertificateKeyRequest>
	{
	}
}
