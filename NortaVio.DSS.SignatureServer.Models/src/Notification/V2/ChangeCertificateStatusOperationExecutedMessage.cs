/*
 * Notification after a certificate status change operation runs. The error constructor passes a
 * null output and the exception. The success constructor passes the NoResult output. Both fill the
 * same three groups in the same order as the created message: certificate details, status data
 * from Raw.Status, and enrollment parameters. As a result, the created and executed stages carry
 * matching fields.
 */
using System;
using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Operations.Dto;
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.SignatureServer.Models.Dtos;

namespace NortaVio.DSS.SignatureServer.Notification.V2
{
	public class ChangeCertificateStatusOperationExecutedMessage : OperationExecutedMessageBase<NoResult, Validation.ValidatedChangeCertificateStatusRequest, ChangeCertificateStatusOperationInput>
	{
		public ChangeCertificateStatusOperationExecutedMessage(Validation.ValidatedChangeCertificateStatusRequest validatedRequest, ClaimsIdentity identity, Exception error = null)
			: base(validatedRequest, identity, null, error)
		{
			AddCertificateParameters(validatedRequest.Certificate);
			InitializeFromStatus(validatedRequest.Raw.Status);
			AddEnrollParameters(validatedRequest.CertificateEnroll);
		}

		public ChangeCertificateStatusOperationExecutedMessage(Validation.ValidatedChangeCertificateStatusRequest validatedRequest, NoResult output, ClaimsIdentity identity)
			: base(validatedRequest, output, identity)
		{
			AddCertificateParameters(validatedRequest.Certificate);
			InitializeFromStatus(validatedRequest.Raw.Status);
			AddEnrollParameters(validatedRequest.CertificateEnroll);
		}
	}
}
