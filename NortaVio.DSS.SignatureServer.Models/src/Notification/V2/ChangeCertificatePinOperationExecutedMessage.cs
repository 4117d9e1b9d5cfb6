/*
 * Notification after a change-PIN operation runs, with NoResult as its output type. Both
 * constructors add the certificate details: the error constructor passes a null output, and the
 * success constructor passes the output. The details are read from Certificate.Certificate, not
 * from CertificateInfo as in the created message.
 */
using System;
using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Operations.Dto;
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.SignatureServer.Models.Dtos;

namespace NortaVio.DSS.SignatureServer.Notification.V2
{
	public class ChangeCertificatePinOperationExecutedMessage : OperationExecutedMessageBase<NoResult, Validation.ValidatedChangePinRequest, ChangePinOperationInput>
	{
		public ChangeCertificatePinOperationExecutedMessage(Validation.ValidatedChangePinRequest validatedRequest, ClaimsIdentity identity, Exception error = null)
			: base(validatedRequest, identity, null, error)
		{
			AddCertificateParameters(validatedRequest.Certificate.Certificate);
		}

		public ChangeCertificatePinOperationExecutedMessage(Validation.ValidatedChangePinRequest validatedRequest, NoResult output, ClaimsIdentity identity)
			: base(validatedRequest, output, identity)
		{
			AddCertificateParameters(validatedRequest.Certificate.Certificate);
		}
	}
}
