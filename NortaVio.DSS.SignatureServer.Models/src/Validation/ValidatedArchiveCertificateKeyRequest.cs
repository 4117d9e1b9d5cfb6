/*
 * Validated form of an archive-key request: alongside the typed request, it holds the Certificate
 * and Key entities and the PIN.
 */
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography.X509Certificates;
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.SignatureServer.Requests;

namespace NortaVio.DSS.SignatureServer.Validation
{
	public class ValidatedArchiveCertificateKeyRequest : ValidatedEndpointRequest<RequestArchiveCertificateKey>
	{
		public Certificate Certificate { get; set; }

		public Key Key { get; set; }

		public string Pin { get; set; }
	}
}
