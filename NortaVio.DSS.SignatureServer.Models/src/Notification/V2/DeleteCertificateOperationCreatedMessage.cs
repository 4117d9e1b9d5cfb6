/*
 * Notification for creating a certificate deletion operation; the string-only constructor gives a
 * DeleteCertificateCreateV2Failed message instead.
 */
using System;
using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Operations.Dto;
using NortaVio.DSS.SignatureServer.Models.Dtos;

namespace NortaVio.DSS.SignatureServer.Notification.V2
{
	public class DeleteCertificateOperationCreatedMessage : OperationCreatedMessageBase<Validation.ValidatedDeleteCertificateRequest, DeleteCertificateOperationInput>
	{
		public DeleteCertificateOperationCreatedMessage(Validation.ValidatedDeleteCertificateRequest validatedRequest, ClaimsIdentity identity, CreateOperationOutput operation = null, Exception error = null)
			: base(validatedRequest, identity, operation, error)
		{
			// Exactly one certificate records its details and sets DeleteAllCerts to false. Any
			// other count, including zero, records only DeleteAllCerts as true, so three
			// certificates give true with no certificate details.
			if (validatedRequest.Certificates.Count == 1)
			{
				AddCertificateParameters(validatedRequest.Certificates[0]);
				Set("DeleteAllCerts", false);
			}
			else
			{
				Set("DeleteAllCerts", true);
			}
		}

		public DeleteCertificateOperationCreatedMessage(string errorMsg, string errorDescription, ClaimsIdentity identity)
			: base(EventTypeEnum.DeleteCertificateCreateV2Failed, errorMsg, errorDescription, identity)
		{
		}
	}
}
