/*
 * Builds notification messages about server operations being created, filling session parameters
 * from a validated request, a created operation and an optional error. The main constructor picks
 * the event type through the virtual SetEventType. It then records the operation ID and time
 * bounds from whichever source is present, and adds the error text on failure. Subclasses add
 * certificate, enrollment, signature and document details through the protected helpers. A second
 * constructor records only a formatted error for an event type chosen by the caller.
 * GetBinaryDataDescription turns each document, its related document and its result into one line
 * of text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Claims;
using System.Text;
using NortaVio.DSS.Common.Enrollment.Interfaces;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Notify.Messages;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.Operations.Dto;
using NortaVio.DSS.SignatureServer.Models.Dtos;
using NortaVio.DSS.SignatureServer.Validation;
using Newtonsoft.Json;
using BinaryData = NortaVio.DSS.SignatureServer.Models.BinaryData;
using BinaryResult = NortaVio.DSS.SignatureServer.Models.BinaryResult;
using Certificate = NortaVio.DSS.SignatureServer.Models.Certificate;

namespace NortaVio.DSS.SignatureServer.Notification.V2
{
    public class OperationCreatedMessageBase<TValidatedRequest, TOperationInput> : ServiceMessageBase
        where TValidatedRequest : ValidatedEndpointRequest<TOperationInput>, new()
        where TOperationInput : CreateSignServerOperationInput
    {
        /// <summary>
        /// Placeholder text written wherever a value is null or empty in the generated
        /// descriptions.
        /// </summary>
        private const string NotSpecified = "<не задано>";

        /// <summary>
        /// SetEventType is virtual and called from this constructor, so a subclass override runs
        /// before the subclass's own constructor body and sees none of its work.
        /// </summary>
        public OperationCreatedMessageBase(TValidatedRequest validatedRequest, ClaimsIdentity identity, CreateOperationOutput operation = null, Exception error = null)
            : base(EventTypeEnum.NONE, identity)
        {
            // Success is decided only by error being null; whether an operation was passed does
            // not affect the event type.
            var isSuccess = error == null;
            SetEventType(validatedRequest, isSuccess);

            // The operation fields have three sources, in order. A request that already carries a
            // RequestId supplies ID, both time bounds and state from its OperationToken. Otherwise
            // a null operation records a text saying it runs without confirmation. Otherwise the
            // created operation supplies ID and ConfirmBefore.
            if (validatedRequest.RequestId != null)
            {
                Set(SessionParameter.SsOperationID.ToString(), validatedRequest.RequestId);
                Set(SessionParameter.SsOperationNotAfter.ToString(), validatedRequest.OperationToken.ConfirmBefore);
                Set(SessionParameter.SsOperationNotBefore.ToString(), validatedRequest.OperationToken.CreatedAt);
                Set(SessionParameter.SsOperationState.ToString(), validatedRequest.OperationToken.State);
            }
            else if (operation == null)
            {
                Set(SessionParameter.SsOperationID.ToString(), "выполняется без подтверждения.");
                // With no confirmation window, the not-after field is set to the text of
                // DateTime.MinValue, formatted with the current culture.
                Set(SessionParameter.SsOperationNotAfter.ToString(), DateTime.MinValue.ToString());
            }
            else
            {
                Set(SessionParameter.SsOperationID.ToString(), operation.Id);
                Set(SessionParameter.SsOperationNotAfter.ToString(), operation.ConfirmBefore);
            }

            if (!isSuccess)
            {
                Set(SessionParameter.ErrorMsg.ToString(), ExceptionFormatter.FormatException(error));
            }
        }

        /// <summary>
        /// Used when there is no validated request: SetEventType is not called, no operation fields
        /// are set, and only the error line is recorded.
        /// </summary>
        public OperationCreatedMessageBase(EventTypeEnum operation, string errorMsg, string errorDescription, ClaimsIdentity identity)
            : base(operation, identity)
        {
            // A null part is replaced by the placeholder; for example, errorMsg "X" with a null
            // description yields X in the error slot and the placeholder in the description slot.
            Set(SessionParameter.ErrorMsg.ToString(), $"Ошибка: {errorMsg ?? NotSpecified}. Описание: {errorDescription ?? NotSpecified}");
        }

        /// <summary>
        /// Writes one description line per input document into SsDocInfo, each paired with its
        /// result by OriginalRefId. When results are given, it also writes a JSON list of processed
        /// documents into SsProcessedDocs.
        /// </summary>
        protected void AddBinaryDataParameters(IList<BinaryData> binaryData, IList<BinaryResult> binaryResults = null)
        {
            // Null or empty input sets neither parameter, even when results are supplied.
            if (binaryData == null || binaryData.Count == 0)
            {
                return;
            }

            var sb = new StringBuilder();
            foreach (var binData in binaryData)
            {
                // Only the first result whose OriginalRefId matches is used; a document with no
                // match is described without status.
                var result = binaryResults?.FirstOrDefault(x => x.OriginalRefId == binData.RefId);
                sb.AppendLine(GetBinaryDataDescription(binData, result));
            }
            Set(SessionParameter.SsDocInfo.ToString(), sb.ToString());

            // Every result is serialized, including any whose OriginalRefId matches no input
            // document.
            if (binaryResults != null)
            {
                var processedDocs = binaryResults
                    .Select(x => new ProcessedDocumentInfo
                    {
                        ContentInfo = x.ContentInfo,
                        RefId = x.RefId,
                        OriginalContentInfo = x.OriginalContentInfo,
                        OriginalRefId = x.OriginalRefId
                    })
                    .ToList();
                Set(SessionParameter.SsProcessedDocs.ToString(), JsonConvert.SerializeObject(processedDocs));
            }
        }

        /// <summary>
        /// Records the certificate ID and thumbprint as given, and the friendly name through
        /// SetParameterOrStub; a null certificate throws.
        /// </summary>
        protected void AddCertificateParameters(Certificate certificate)
        {
            if (certificate == null)
            {
                throw new ArgumentNullException(nameof(certificate));
            }

            Set(SessionParameter.CertificateID.ToString(), certificate.ID);
            SetParameterOrStub(SessionParameter.CertFriendlyName.ToString(), certificate.FriendlyName);
            Set(SessionParameter.Thumbprint.ToString(), certificate.Thumbprint);
        }

        protected void AddEnrollParameters(IDssEnroll enroll)
        {
            // GetPolicy is called once per line and cast to DSSCAPolicy each time, so a non-null
            // policy of another type throws InvalidCastException.
            Set(SessionParameter.CAId.ToString(), ((DSSCAPolicy)enroll.GetPolicy()).ID);
            Set(SessionParameter.CAName.ToString(), ((DSSCAPolicy)enroll.GetPolicy()).Name);
        }

        /// <summary>
        /// Each entry becomes a parameter named SignatureParams.&lt;key&gt;. Null values and values
        /// of 64 or more characters are dropped; for example, a 63-character value is kept and a
        /// 64-character one is not.
        /// </summary>
        protected void AddSignatureParameters(IDictionary<SignatureParams, string> sigParams)
        {
            if (sigParams == null)
            {
                return;
            }

            foreach (var param in sigParams)
            {
                if (param.Value != null && param.Value.Length < 64)
                {
                    Set($"SignatureParams.{param.Key}", param.Value);
                }
            }
        }

        /// <summary>
        /// Maps the request's action to a created or not-created event. AddData and VerifyData
        /// share the signature events, and any other action sets NONE.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected virtual void SetEventType(TValidatedRequest validatedRequest, bool isSuccess)
        {
            switch (validatedRequest.Operation)
            {
                case DSSActions.AddData:
                    Type = isSuccess ? EventTypeEnum.SIGN_CREATED : EventTypeEnum.SIGN_NOT_CREATED;
                    break;
                case DSSActions.VerifyData:
                    Type = isSuccess ? EventTypeEnum.SIGN_CREATED : EventTypeEnum.SIGN_NOT_CREATED;
                    break;
                case DSSActions.VerifyDocument:
                    Type = isSuccess ? EventTypeEnum.VERIFICATION_CREATED : EventTypeEnum.VERIFICATION_NOT_CREATED;
                    break;
                case DSSActions.Create:
                    Type = isSuccess ? EventTypeEnum.NEW_CERT_CREATED : EventTypeEnum.NEW_CERT_NOT_CREATED;
                    break;
                case DSSActions.EnableCertificates:
                    Type = isSuccess ? EventTypeEnum.RESTORE_CERT_CREATED : EventTypeEnum.RESTORE_CERT_NOT_CREATED;
                    break;
                case DSSActions.DisableCertificates:
                    Type = isSuccess ? EventTypeEnum.SUSPEND_CERT_CREATED : EventTypeEnum.SUSPEND_CERT_NOT_CREATED;
                    break;
                case DSSActions.RevokeCertificates:
                    Type = isSuccess ? EventTypeEnum.REVOKE_CERT_CREATED : EventTypeEnum.REVOKE_CERT_NOT_CREATED;
                    break;
                case DSSActions.Sign:
                    Type = isSuccess ? EventTypeEnum.NEW_SIGN_CREATED : EventTypeEnum.NEW_SIGN_NOT_CREATED;
                    break;
                case DSSActions.PrivateKeyAccess:
                    Type = isSuccess ? EventTypeEnum.PRIVATE_KEY_ACCESS_CREATED : EventTypeEnum.PRIVATE_KEY_ACCESS_NOT_CREATED;
                    break;
                case DSSActions.RootCertificationGeneration:
                    Type = isSuccess ? EventTypeEnum.ROOT_CERTIFICATION_RENEW_CREATED : EventTypeEnum.ROOT_CERTIFICATION_RENEW_NOT_CREATED;
                    break;
                default:
                    Type = EventTypeEnum.NONE;
                    break;
            }
        }

        /// <summary>
        /// Adds revocation details according to status. Revoked records the reason, or the enum's
        /// default when there is no revocation info. Hold records the reason and unhold time only
        /// when info is present. Other statuses add nothing.
        /// </summary>
        protected void InitializeFromStatus(CertificateStatus status)
        {
            if (status.Value == DSSCertificateStatusEnum.Revoked)
            {
                Set(SessionParameter.RevocationReason.ToString(), (status.RevocationInfo?.RevocationReason).GetValueOrDefault());
            }

            if (status.Value == DSSCertificateStatusEnum.Hold && status.RevocationInfo != null)
            {
                Set(SessionParameter.RevocationReason.ToString(), status.RevocationInfo.RevocationReason);
                // The unhold date is formatted with the invariant culture, so the text does not
                // depend on the server locale.
                Set(SessionParameter.HoldTime.ToString(), status.RevocationInfo.UnholdDate.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Builds one line for a document. A missing type or name becomes the placeholder, and
        /// related data is described recursively without a result. Lines that have a result start
        /// with "#" and add the status, plus the error text unless the status is Completed.
        /// </summary>
        private string GetBinaryDataDescription(BinaryData binData, BinaryResult binaryResult)
        {
            var contentType = string.IsNullOrEmpty(binData.ContentType) ? NotSpecified : binData.ContentType;
            var contentInfo = string.IsNullOrEmpty(binData.ContentInfo) ? NotSpecified : binData.ContentInfo;
            // The recursion follows the RelateData chain, so nested related documents appear
            // inline within the same line.
            var related = binData.RelateData == null ? "<не используются>" : GetBinaryDataDescription(binData.RelateData, null);

            if (binaryResult == null)
            {
                return $"ID:{binData.RefId}. Имя:{contentInfo}. Тип:{contentType}. Связанные документы: {related}";
            }

            var status = string.IsNullOrEmpty(binaryResult.Status) ? NotSpecified : binaryResult.Status;
            // Only the exact string Completed counts as success; any other status, including the
            // placeholder used for an empty one, adds the error text.
            if (status == "Completed")
            {
                return $"# ID:{binData.RefId}. Имя:{contentInfo}. Тип:{contentType}. Статус: {status}. Связанные документы: {related}";
            }

            // A null Error or ErrorDescription interpolates as empty text, leaving only the
            // separator.
            var errorText = $"{binaryResult.Error}. {binaryResult.ErrorDescription}";
            return $"# ID:{binData.RefId}. Имя:{contentInfo}. Тип:{contentType}. Статус: {status}. Ошибка:{errorText}. Связанные документы: {related}";
        }
    }
}
