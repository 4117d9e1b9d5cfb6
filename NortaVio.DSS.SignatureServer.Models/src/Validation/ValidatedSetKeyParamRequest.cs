/*
 * Validated form of a set-key-parameter request: the parameter name and value, and the Key entity
 * they apply to.
 */
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.SignatureServer.Models.Dtos;

namespace NortaVio.DSS.SignatureServer.Validation
{
	public class ValidatedSetKeyParamRequest : ValidatedEndpointRequest<SetKeyParamOperationInput>
	{
		public string ParameterValue { get; set; }

		public string ParameterName { get; set; }

		public Key KeyEntity { get; set; }
	}
}
