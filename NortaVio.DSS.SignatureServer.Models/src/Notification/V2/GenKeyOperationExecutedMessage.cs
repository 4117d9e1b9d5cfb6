/*
 * Notification after a key generation operation runs. Both constructors record the same fields as
 * the created message: AlgId as a string, ParamSetOid when Oid is not null, the provider name and
 * CryptProvider.Type. The success constructor takes a GenKeyOperationResult output. The error
 * constructor passes its optional CreateOperationOutput and exception to the base. Nothing here
 * overrides SetEventType, so the base class's choice of event type applies.
 */
using System;
using System.Security.Claims;
using NortaVio.DSS.Common.Cryptography.Enums;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Operations.Dto;
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.SignatureServer.Models.Dtos;

namespace NortaVio.DSS.SignatureServer.Notification.V2
{
	public class GenKeyOperationExecutedMessage : OperationExecutedMessageBase<GenKeyOperationResult, Validation.ValidatedGenKeyRequest, GenKeyOperationInput>
	{
		public GenKeyOperationExecutedMessage(Validation.ValidatedGenKeyRequest validatedRequest, GenKeyOperationResult output, ClaimsIdentity identity)
			: base(validatedRequest, output, identity)
		{
			Set("AlgId", validatedRequest.AlgId.ToString());
			if (validatedRequest.Oid != null)
			{
				Set("ParamSetOid", validatedRequest.Oid);
			}

			var providerName = validatedRequest.CryptProvider.Name;
			// For example, a provider named A whose settings carry the friendly name B is reported
			// as B; without that setting, it is reported as A.
			if (validatedRequest.ProviderDescription.Settings.TryGetValue(NortaVioviderParam.FRIENDLY_NAME, out var friendlyName))
			{
				providerName = friendlyName;
			}
			Set("ProviderName", providerName);
			Set("ProviderType", validatedRequest.CryptProvider.Type.ToString());
		}

		public GenKeyOperationExecutedMessage(Validation.ValidatedGenKeyRequest validatedRequest, ClaimsIdentity identity, CreateOperationOutput operation = null, Exception error = null)
			: base(validatedRequest, identity, operation, error)
		{
			Set("AlgId", validatedRequest.AlgId.ToString());
			if (validatedRequest.Oid != null)
			{
				Set("ParamSetOid", validatedRequest.Oid);
			}

			var providerName = validatedRequest.CryptProvider.Name;
			if (validatedRequest.ProviderDescription.Settings.TryGetValue(NortaVioviderParam.FRIENDLY_NAME, out var friendlyName))
			{
				providerName = friendlyName;
			}
			Set("ProviderName", providerName);
			Set("ProviderType", validatedRequest.CryptProvider.Type.ToString());
		}
	}
}
