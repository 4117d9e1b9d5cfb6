/*
 * Notification that a private key access operation was created or failed to be created. The
 * request path records the operation fields plus the certificate from the request. The error path
 * records only an error line under the fixed not-created event.
 */
using NortaVio.DSS.SignatureServer.Validation;
using System;
using System.Security.Claims;
using NortaVio.DSS.Operations.Dto;
using NortaVio.DSS.SignatureServer.Models.Dtos;
using NortaVio.DSS.Common.Notification.Enums;

namespace NortaVio.DSS.SignatureServer.Notification.V2
{
    public class PrivateKeyAccessOperationCreatedMessage : OperationCreatedMessageBase<ValidatedPrivateKeyAccessRequest, PrivateKeyAccessOperationInput>
    {
        public PrivateKeyAccessOperationCreatedMessage(ValidatedPrivateKeyAccessRequest validatedRequest, ClaimsIdentity identity, CreateOperationOutput operation = null, Exception error = null)
            : base(validatedRequest, identity, operation, error)
        {
            // Certificate details are added after the base constructor has set the event type and
            // operation fields; a null CertificateInfo throws.
            AddCertificateParameters(validatedRequest.CertificateInfo);
        }

        public PrivateKeyAccessOperationCreatedMessage(string errorMsg, string errorDescription, ClaimsIdentity identity)
            : base(EventTypeEnum.PRIVATE_KEY_ACCESS_NOT_CREATED, errorMsg, errorDescription, identity)
        {
        }
    }
}
