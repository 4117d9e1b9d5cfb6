/*
 * Validated form of an encryption request: the certificates as raw byte arrays, the encryption
 * type, the document info text and the string-keyed encryption parameters.
 */
using System.Collections.Generic;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.SignatureServer.Models.Dtos;

namespace NortaVio.DSS.SignatureServer.Validation
{
	public class ValidatedEncryptDocumentRequest : ValidatedEndpointRequest<CreateEncryptionOperationInput>
	{
		public List<byte[]> Certificates { get; set; }

		public EncryptionType Type { get; set; }

		public string DocumentInfo { get; set; }

		public IDictionary<string, string> EncryptionParams { get; set; }
	}
}
