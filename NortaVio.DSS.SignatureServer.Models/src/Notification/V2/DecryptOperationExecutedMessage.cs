/*
 * Notification after a decryption operation runs. The error constructor records the type, the
 * certificate and the input data. The success constructor records the same fields but also passes
 * the processed documents to AddBinaryDataParameters. Before that, it checks the documents'
 * statuses to choose the event type.
 */
using System;
using System.Linq;
using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.Operations.Dto;
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.SignatureServer.Models.Dtos;

namespace NortaVio.DSS.SignatureServer.Notification.V2
{
	public class DecryptOperationExecutedMessage : OperationExecutedMessageBase<BinaryOperationResult, Validation.ValidatedDecryptDocumentRequest, CreateDecryptionOperationInput>
	{
		public DecryptOperationExecutedMessage(Validation.ValidatedDecryptDocumentRequest validatedRequest, ClaimsIdentity identity, Exception error = null)
			: base(validatedRequest, identity, null, error)
		{
			Set("SignatureType", validatedRequest.Type);
			AddCertificateParameters(validatedRequest.CertificateInfo);
			AddBinaryDataParameters(validatedRequest.DataToProcess);
		}

		public DecryptOperationExecutedMessage(Validation.ValidatedDecryptDocumentRequest validatedRequest, BinaryOperationResult output, ClaimsIdentity identity)
			: base(validatedRequest, output, identity)
		{
			// Any document whose Status is not exactly "Completed" (an ordinal, case-sensitive
			// comparison) turns the event into a failure. For example, three documents with one
			// marked "Failed" give a failure event, while an empty list leaves the type unchanged.
			if (output.ProcessedDocuments.Any(x => x.Status != "Completed"))
			{
				SetEventType(validatedRequest, false);
			}
			Set("SignatureType", validatedRequest.Type);
			AddCertificateParameters(validatedRequest.CertificateInfo);
			AddBinaryDataParameters(validatedRequest.DataToProcess, output.ProcessedDocuments);
		}
	}
}
