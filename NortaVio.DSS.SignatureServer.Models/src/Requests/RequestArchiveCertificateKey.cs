/*
 * Input for archiving a certificate's key: the PFX bytes, the target certificate ID and its PIN,
 * on top of the common operation input.
 */
using System;
using System.ComponentModel.DataAnnotations;
using NortaVio.DSS.SignatureServer.Models.Dtos;
using NortaVio.DSS.SignatureServer.Validation;

namespace NortaVio.DSS.SignatureServer.Requests
{
	public class RequestArchiveCertificateKey : CreateSignServerOperationInput, IValidatableEndpointRequest
	{
		public byte[] Pfx { get; set; }

		public Int32 CertificateId { get; set; }

		public string Pin { get; set; }
	}
}
