/*
 * Notification for creating a decryption operation. The main constructor records the request's
 * Type under the SignatureType key, the certificate details from CertificateInfo, and the input
 * data through AddBinaryDataParameters. The other constructor makes a DecryptCreateV2Failed
 * message from error text only.
 */
using System;
using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Operations.Dto;
using NortaVio.DSS.SignatureServer.Models.Dtos;

namespace NortaVio.DSS.SignatureServer.Notification.V2
{
	public class DecryptOperationCreatedMessage : OperationCreatedMessageBase<Validation.ValidatedDecryptDocumentRequest, CreateDecryptionOperationInput>
	{
		public DecryptOperationCreatedMessage(Validation.ValidatedDecryptDocumentRequest validatedRequest, ClaimsIdentity identity, CreateOperationOutput operation = null, Exception error = null)
			: base(validatedRequest, identity, operation, error)
		{
			Set("SignatureType", validatedRequest.Type);
			AddCertificateParameters(validatedRequest.CertificateInfo);
			AddBinaryDataParameters(validatedRequest.DataToProcess);
		}

		public DecryptOperationCreatedMessage(string errorMsg, string errorDescription, ClaimsIdentity identity)
			: base(EventTypeEnum.DecryptCreateV2Failed, errorMsg, errorDescription, identity)
		{
		}
	}
}
