/*
 * Input for exporting a certificate's client key, identified by certificate ID, with the PIN
 * supplied alongside it.
 */
using System.ComponentModel.DataAnnotations;
using NortaVio.DSS.SignatureServer.Models.Dtos;
using NortaVio.DSS.SignatureServer.Validation;

namespace NortaVio.DSS.SignatureServer.Requests
{
	public class RequestExportCertificateClientKey : CreateSignServerOperationInput, IValidatableEndpointRequest
	{
		public int CertificateId { get; set; }

		public string Pin { get; set; }
	}
}
