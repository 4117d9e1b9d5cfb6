/*
 * Builds the notification for creating a certificate request operation. The main constructor hands
 * the validated request, identity, optional created operation and optional error to
 * OperationCreatedMessageBase. It then records the request subject, the template name, the
 * template OID and EKU string when present, the group ID and the enrollment parameters. The second
 * constructor builds a CertificateRequestCreateV2Failed message from error text alone, so none of
 * the request fields are recorded.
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
	public class CertificateRequestOperationCreatedMessage : OperationCreatedMessageBase<ValidatedCertificateRequest, CreateCertificateRequestOperationInput>
	{
		public CertificateRequestOperationCreatedMessage(ValidatedCertificateRequest validatedRequest, ClaimsIdentity identity, CreateOperationOutput operation = null, Exception error = null)
			: base(validatedRequest, identity, operation, error)
		{
			Set("RequestSubject", validatedRequest.Pkcs10Request.SubjectName.Name);
			Set("CertTemplateName", validatedRequest.TemplateName);
			// The template OID is copied only when the request parameters hold it and Parameters
			// has no CertTemplateOid yet, so a value already present is kept.
			if (validatedRequest.RequestParams.ContainsKey(RequestParams.TEMPLATE_OID) && !((IDictionary<string, object>)Parameters).ContainsKey("CertTemplateOid"))
			{
				Set("CertTemplateOid", validatedRequest.RequestParams[RequestParams.TEMPLATE_OID]);
			}
			if (validatedRequest.RequestParams.ContainsKey(RequestParams.EXTENSION_OIDS) && !((IDictionary<string, object>)Parameters).ContainsKey("EkuString"))
			{
				Set("EkuString", validatedRequest.RequestParams[RequestParams.EXTENSION_OIDS]);
			}
			Set(RequestParams.GROUP_ID.ToString(), validatedRequest.GroupId);
			AddEnrollParameters(validatedRequest.CertificateEnroll);
		}

		public CertificateRequestOperationCreatedMessage(string errorMsg, string errorDescription, ClaimsIdentity identity)
			: base(EventTypeEnum.CertificateRequestCreateV2Failed, errorMsg, errorDescription, identity)
		{
		}
	}
}
