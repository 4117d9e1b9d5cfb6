/*
 * Builds the notification for a certificate request operation after it has run. Both constructors
 * fill the same request fields through SetParameters. The success constructor also records the CA
 * request ID and certificate ID from the DSSCertRequestEx output. The error constructor instead
 * passes a null output and the exception to OperationExecutedMessageBase.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.Operations.Dto;
using NortaVio.DSS.SignatureServer.Engine;
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.SignatureServer.Models.Dtos;
using NortaVio.DSS.SignatureServer.Validation;

namespace NortaVio.DSS.SignatureServer.Notification.V2
{
	public class CertificateRequestOperationExecutedMessage : OperationExecutedMessageBase<DSSCertRequestEx, ValidatedCertificateRequest, CreateCertificateRequestOperationInput>
	{
		public CertificateRequestOperationExecutedMessage(ValidatedCertificateRequest validatedRequest, ClaimsIdentity identity, Exception error = null)
			: base(validatedRequest, identity, null, error)
		{
			SetParameters(validatedRequest);
		}

		public CertificateRequestOperationExecutedMessage(ValidatedCertificateRequest validatedRequest, DSSCertRequestEx output, ClaimsIdentity identity)
			: base(validatedRequest, output, identity)
		{
			SetParameters(validatedRequest);
			// These two values come only from the output, so a message built on the error path
			// never carries them.
			Set("RequestID", output.CARequestID);
			Set("CertificateID", output.CertificateID);
		}

		private void SetParameters(ValidatedCertificateRequest validatedRequest)
		{
			Set("RequestSubject", validatedRequest.Pkcs10Request.SubjectName.Name);
			Set("CertTemplateName", validatedRequest.TemplateName);
			if (validatedRequest.RequestParams.ContainsKey(RequestParams.TEMPLATE_OID) && !((IDictionary<string, object>)Parameters).ContainsKey("CertTemplateOid"))
			{
				Set("CertTemplateOid", validatedRequest.RequestParams[RequestParams.TEMPLATE_OID]);
			}
			// As with the template OID, an EkuString already in Parameters is not overwritten.
			if (validatedRequest.RequestParams.ContainsKey(RequestParams.EXTENSION_OIDS) && !((IDictionary<string, object>)Parameters).ContainsKey("EkuString"))
			{
				Set("EkuString", validatedRequest.RequestParams[RequestParams.EXTENSION_OIDS]);
			}
			// The key is whatever GROUP_ID.ToString() yields rather than a string literal, unlike
			// the other entries.
			Set(RequestParams.GROUP_ID.ToString(), validatedRequest.GroupId);
			AddEnrollParameters(validatedRequest.CertificateEnroll);
		}
	}
}
