/*
 * Notification after a certificate deletion operation runs, with a NoResult output. The error and
 * success constructors differ only in the base call. Both apply the rule used by the created
 * message: a single certificate is described, and any other count is flagged as deleting all.
 */
using System;
using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Operations.Dto;
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.SignatureServer.Models.Dtos;

namespace NortaVio.DSS.SignatureServer.Notification.V2
{
	public class DeleteCertificateOperationExecutedMessage : OperationExecutedMessageBase<NoResult, Validation.ValidatedDeleteCertificateRequest, DeleteCertificateOperationInput>
	{
		public DeleteCertificateOperationExecutedMessage(Validation.ValidatedDeleteCertificateRequest validatedRequest, ClaimsIdentity identity, Exception error = null)
			: base(validatedRequest, identity, null, error)
		{
			// The count is compared against exactly 1, so an empty list also sets DeleteAllCerts
			// to true.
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

		public DeleteCertificateOperationExecutedMessage(Validation.ValidatedDeleteCertificateRequest validatedRequest, NoResult output, ClaimsIdentity identity)
			: base(validatedRequest, output, identity)
		{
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
	}
}
