/*
 * Notification for creating a key generation operation. The main constructor records the algorithm
 * ID, the parameter set OID when present, and the provider name and type. The failure constructor
 * and the SetEventType override both use the CloudCspGenKey event types also used by
 * CloudCspGenKeyMessage and CloudCspGenKeyErrorMsg.
 */
using System;
using System.Security.Claims;
using NortaVio.DSS.Common.Cryptography.Enums;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Operations.Dto;
using NortaVio.DSS.SignatureServer.Models.Dtos;

namespace NortaVio.DSS.SignatureServer.Notification.V2
{
	public class GenKeyOperationCreatedMessage : OperationCreatedMessageBase<Validation.ValidatedGenKeyRequest, GenKeyOperationInput>
	{
		public GenKeyOperationCreatedMessage(Validation.ValidatedGenKeyRequest validatedRequest, ClaimsIdentity identity, CreateOperationOutput operation = null, Exception error = null)
			: base(validatedRequest, identity, operation, error)
		{
			Set("AlgId", validatedRequest.AlgId.ToString());
			// Only null skips ParamSetOid; an empty OID is still recorded.
			if (validatedRequest.Oid != null)
			{
				Set("ParamSetOid", validatedRequest.Oid);
			}

			var providerName = validatedRequest.CryptProvider.Name;
			// A FRIENDLY_NAME setting in the provider description takes precedence over
			// CryptProvider.Name.
			if (validatedRequest.ProviderDescription.Settings.TryGetValue(NortaVioviderParam.FRIENDLY_NAME, out var friendlyName))
			{
				providerName = friendlyName;
			}
			Set("ProviderName", providerName);
			Set("ProviderType", validatedRequest.CryptProvider.Type.ToString());
		}

		public GenKeyOperationCreatedMessage(string errorMsg, string errorDescription, ClaimsIdentity identity)
			: base(EventTypeEnum.CloudCspGenKeyFailed, errorMsg, errorDescription, identity)
		{
		}

		/// <summary>
		/// True maps to CloudCspGenKey and false maps to CloudCspGenKeyFailed.
		/// </summary>
		protected override void SetEventType(Validation.ValidatedGenKeyRequest validatedRequest, bool isSuccess)
		{
			Type = isSuccess ? EventTypeEnum.CloudCspGenKey : EventTypeEnum.CloudCspGenKeyFailed;
		}
	}
}
