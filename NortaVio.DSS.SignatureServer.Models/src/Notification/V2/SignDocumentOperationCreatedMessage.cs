/*
 * Notification that a document signing operation was created or failed to be created. The request
 * path records the signature type, short signature parameters, the certificate and the document
 * list without results. The error path records only the formatted error under the signature
 * not-created event.
 */
using System;
using System.Security.Claims;
using NortaVio.DSS.Operations.Dto;
using NortaVio.DSS.SignatureServer.Validation;
using NortaVio.DSS.SignatureServer.Models.Dtos;
using NortaVio.DSS.Common.Notification.Enums;

namespace NortaVio.DSS.SignatureServer.Notification.V2
{
    public class SignDocumentOperationCreatedMessage : OperationCreatedMessageBase<ValidatedSignDocumentRequest, CreateSignatureOperationInput>
    {
        public SignDocumentOperationCreatedMessage(ValidatedSignDocumentRequest validatedRequest, ClaimsIdentity identity, CreateOperationOutput operation = null, Exception error = null) 
            : base(validatedRequest, identity, operation, error)
        {
            Set(SessionParameter.SignatureType.ToString(), validatedRequest.SignatureType);
            AddSignatureParameters(validatedRequest.Parameters);
            AddCertificateParameters(validatedRequest.CertificateInfo);
            // No results exist yet at creation, so documents are described without status and
            // SsProcessedDocs is not set.
            AddBinaryDataParameters(validatedRequest.DataToProcess, null);
        }

        public SignDocumentOperationCreatedMessage(string errorMsg, string errorDescription, ClaimsIdentity identity) 
            : base(EventTypeEnum.SIGN_NOT_CREATED, errorMsg, errorDescription, identity)
        {
        }
    }
}
