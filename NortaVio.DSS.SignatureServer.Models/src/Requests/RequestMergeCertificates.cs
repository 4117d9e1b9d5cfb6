/*
 * Input for merging certificates, naming the old and the new owner ID.
 */
using NortaVio.DSS.SignatureServer.Models.Dtos;

namespace NortaVio.DSS.SignatureServer.Requests
{
	public class RequestMergeCertificates : CreateSignServerOperationInput
	{
		public string OldOwnerId { get; set; }

		public string NewOwnerId { get; set; }
	}
}
