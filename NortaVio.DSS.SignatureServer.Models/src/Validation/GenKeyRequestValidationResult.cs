/*
 * Gives the generic validation result for ValidatedGenKeyRequest a concrete, non-generic name. It
 * adds no members, so all of its behaviour comes from EndpointRequestValidationResult.
 */
using System.ComponentModel.DataAnnotations;
using System.Security;
using System.Security.Cryptography;
using NortaVio.DSS.Common.Cryptography.Data;
using NortaVio.DSS.Common.Cryptography.Enums;
using NortaVio.DSS.Common.Cryptography.Interfaces;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.SignatureServer.Models.Dtos;
using NortaVio.DSS.SignatureServer.Requests;

namespace NortaVio.DSS.SignatureServer.Validation
{
	public class GenKeyRequestValidationResult : EndpointRequestValidationResult<ValidatedGenKeyRequest>
	{
	}
}
