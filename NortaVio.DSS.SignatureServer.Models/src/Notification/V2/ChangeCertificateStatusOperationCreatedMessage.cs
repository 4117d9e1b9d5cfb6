/*
 * Notification for creating a certificate status change operation. The main constructor first adds
 * the certificate details, then whatever InitializeFromStatus records for the status in Raw, then
 * the enrollment parameters. The string-only constructor yields a
 * ChangeCertificateStatusCreateV2Failed message that contains none of these.
 */
using System;
using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Operations.Dto;
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.SignatureServer.Models.Dtos;

namespace NortaVio.DSS.SignatureServer.Notification.V2
{
	public class ChangeCertificateStatusOperationCreatedMessage : OperationCreatedMessageBase<Validation.ValidatedChangeCertificateStatusRequest, ChangeCertificateStatusOperationInput>
	{
		public ChangeCertificateStatusOperationCreatedMessage(Validation.ValidatedChangeCertificateStatusRequest validatedRequest, ClaimsIdentity identity, CreateOperationOutput operation = null, Exception error = null)
			: base(validatedRequest, identity, operation, error)
		{
			AddCertificateParameters(validatedRequest.Certificate);
			InitializeFromStatus(validatedRequest.Raw.Status);
			AddEnrollParameters(validatedRequest.CertificateEnroll);
		}

		public ChangeCertificateStatusOperationCreatedMessage(string errorMsg, string errorDescription, ClaimsIdentity identity)
			: base(EventTypeEnum.ChangeCertificateStatusCreateV2Failed, errorMsg, errorDescription, identity)
		{
		}
	}
}
