/*
 * Notification for creating a change-PIN operation. The main constructor passes the request,
 * identity, optional operation and optional error to the base and adds the details of the
 * request's CertificateInfo. The other constructor builds a ChangeCertificatePinCreateV2Failed
 * message from error text only.
 */
using System;
using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Operations.Dto;
using NortaVio.DSS.SignatureServer.Models.Dtos;

namespace NortaVio.DSS.SignatureServer.Notification.V2
{
	public class ChangeCertificatePinOperationCreatedMessage : OperationCreatedMessageBase<Validation.ValidatedChangePinRequest, ChangePinOperationInput>
	{
		public ChangeCertificatePinOperationCreatedMessage(Validation.ValidatedChangePinRequest validatedRequest, ClaimsIdentity identity, CreateOperationOutput operation = null, Exception error = null)
			: base(validatedRequest, identity, operation, error)
		{
			AddCertificateParameters(validatedRequest.CertificateInfo);
		}

		public ChangeCertificatePinOperationCreatedMessage(string errorMsg, string errorDescription, ClaimsIdentity identity)
			: base(EventTypeEnum.ChangeCertificatePinCreateV2Failed, errorMsg, errorDescription, identity)
		{
		}
	}
}
