/*
 * Validated form of an enhance request: the signature type, the document info text, and parameters
 * keyed by SignatureParams rather than by string.
 */
using System.Collections.Generic;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.SignatureServer.Models.Dtos;

namespace NortaVio.DSS.SignatureServer.Validation
{
	public class ValidatedEnhanceDocumentRequest : ValidatedEndpointRequest<CreateEnhanceOperationInput>
	{
		public SignatureType Type { get; set; }

		public string DocumentInfo { get; set; }

		public Dictionary<SignatureParams, string> Parameters { get; set; }
	}
}
