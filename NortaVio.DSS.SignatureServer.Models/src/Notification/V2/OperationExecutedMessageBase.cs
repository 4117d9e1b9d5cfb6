/*
 * Reuses the created-message base for operations that have already run, replacing the event
 * mapping with executed-stage events. Because the base constructor calls the overridden
 * SetEventType, these events are chosen during construction. The constructor that takes a result
 * passes neither an operation nor an error, so it always starts as a success. In that case its
 * operation fields come from the request token or the without-confirmation branch.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.Operations.Dto;
using NortaVio.DSS.SignatureServer.Models.Dtos;
using NortaVio.DSS.SignatureServer.Validation;

namespace NortaVio.DSS.SignatureServer.Notification.V2
{
    public class OperationExecutedMessageBase<TResult, TValidatedRequest, TOperationInput> : OperationCreatedMessageBase<TValidatedRequest, TOperationInput>
        where TResult : class
        where TValidatedRequest : ValidatedEndpointRequest<TOperationInput>, new()
        where TOperationInput : CreateSignServerOperationInput
    {
        /// <summary>
        /// The optional created operation and error are passed straight through; error alone
        /// decides success or failure.
        /// </summary>
        public OperationExecutedMessageBase(TValidatedRequest validatedRequest, ClaimsIdentity identity, CreateOperationOutput operation = null, Exception error = null) : base(validatedRequest, identity, operation, error)
        {
        }

        /// <summary>
        /// output is neither stored nor read here; subclasses that take a result use it themselves.
        /// Since error defaults to null, this path always starts as a success.
        /// </summary>
        public OperationExecutedMessageBase(TValidatedRequest validatedRequest, TResult output, ClaimsIdentity identity) : base(validatedRequest, identity, (CreateOperationOutput) null)
        {
        }

        /// <summary>
        /// AddData and VerifyData both map to hash-calculation events, and a failed VerifyDocument
        /// maps to the empty-verification event.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected override void SetEventType(TValidatedRequest validatedRequest, bool isSuccess) 
        {
            switch (validatedRequest.Operation) 
            {
                case DSSActions.AddData:
                    Type = isSuccess ? EventTypeEnum.CALC_HASH_SUCCESS : EventTypeEnum.CALC_HASH_NOT_SUCCESS;
                    break;
                case DSSActions.VerifyData:
                    Type = isSuccess ? EventTypeEnum.CALC_HASH_SUCCESS : EventTypeEnum.CALC_HASH_NOT_SUCCESS;
                    break;
                case DSSActions.VerifyDocument:
                    Type = isSuccess ? EventTypeEnum.VERIFICATION_OK : EventTypeEnum.VERIFICATION_EMPTY;
                    break;
                case DSSActions.Create:
                    Type = isSuccess ? EventTypeEnum.INFORM_CA_ABOUT_NEW_CERT : EventTypeEnum.INFORM_CA_ABOUT_NEW_CERT_FAILED;
                    break;
                case DSSActions.EnableCertificates:
                    Type = isSuccess ? EventTypeEnum.INFORM_CA_ABOUT_RESTORED : EventTypeEnum.INFORM_CA_ABOUT_RESTORED_FAILED;
                    break;
                case DSSActions.DisableCertificates:
                    Type = isSuccess ? EventTypeEnum.INFORM_CA_ABOUT_SUSPENDED : EventTypeEnum.INFORM_CA_ABOUT_SUSPENDED_FAILED;
                    break;
                case DSSActions.RevokeCertificates:
                    Type = isSuccess ? EventTypeEnum.INFORM_CA_ABOUT_REVOKED : EventTypeEnum.INFORM_CA_ABOUT_REVOKED_FAILED;
                    break;
                case DSSActions.Sign:
                    Type = isSuccess ? EventTypeEnum.INFORM_CA_ABOUT_NEW_SIGN : EventTypeEnum.INFORM_CA_ABOUT_NEW_SIGN_FAILED;
                    break;
                case DSSActions.PrivateKeyAccess:
                    Type = isSuccess ? EventTypeEnum.PRIVATE_KEY_ACCESS_EXECUTED : EventTypeEnum.PRIVATE_KEY_ACCESS_NOT_EXECUTED;
                    break;
                case DSSActions.RootCertificationGeneration:
                    Type = isSuccess ? EventTypeEnum.ROOT_CERTIFICATION_RENEW_COMPLETE : EventTypeEnum.ROOT_CERTIFICATION_RENEW_ERROR;
                    break;
                // Unlike the base mapping, an unknown action leaves Type as it was instead of
                // setting NONE.
                default: break;
            }
        }
    }
}
