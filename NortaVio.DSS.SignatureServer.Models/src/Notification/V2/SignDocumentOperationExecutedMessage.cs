/*
 * Notification that a document signing operation ran. The error path records the signature type,
 * certificate and documents without results. The result path starts from the success event and
 * switches to the failure event if any processed document has status Error. It then lists those
 * errors and adds the documents paired with their results.
 */
using System;
using System.Linq;
using System.Security.Claims;
using System.Text;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.SignatureServer.Validation;
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.SignatureServer.Models.Dtos;

namespace NortaVio.DSS.SignatureServer.Notification.V2
{
    public class SignDocumentOperationExecutedMessage : OperationExecutedMessageBase<BinaryOperationResult, ValidatedSignDocumentRequest, CreateSignatureOperationInput>
    {
        public SignDocumentOperationExecutedMessage(ValidatedSignDocumentRequest validatedRequest, ClaimsIdentity identity, Exception error = null)
            : base(validatedRequest, identity, null, error)
        {
            Set(SessionParameter.SignatureType.ToString(), validatedRequest.SignatureType);
            AddCertificateParameters(validatedRequest.CertificateInfo);
            AddBinaryDataParameters(validatedRequest.DataToProcess, null);
        }

        public SignDocumentOperationExecutedMessage(ValidatedSignDocumentRequest validatedRequest, BinaryOperationResult output, ClaimsIdentity identity) 
            : base(validatedRequest, output, identity)
        {
            // output is read directly, so it must not be null. One document with status Error
            // makes the whole message a failure; for example, AddData becomes
            // CALC_HASH_NOT_SUCCESS.
            if (output.ProcessedDocuments.Any(x => x.Status == "Error"))
            {
                // Re-runs the overridden mapping with isSuccess false, replacing the success event
                // set during base construction.
                SetEventType(validatedRequest, false);

                var sb = new StringBuilder();
                foreach(var item in output.ProcessedDocuments.Where(x => x.Status == "Error"))
                {
                    // Each failed document gets one line with its RefId; a null description shows
                    // as "not defined".
                    sb.AppendLine($"Doc Id:[{item.RefId}]. Ошибка: [{(item.ErrorDescription ?? "not defined")}]");
                }
                Set(SessionParameter.ErrorMsg.ToString(), sb.ToString());
            }

            Set(SessionParameter.SignatureType.ToString(), validatedRequest.SignatureType);
            AddCertificateParameters(validatedRequest.CertificateInfo);
            // Passing the results makes each document line carry its status and also sets
            // SsProcessedDocs.
            AddBinaryDataParameters(validatedRequest.DataToProcess, output.ProcessedDocuments);
        }
    }
}
