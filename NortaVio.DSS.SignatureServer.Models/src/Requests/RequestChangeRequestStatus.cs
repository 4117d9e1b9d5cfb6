/*
 * Input for changing a CA request's status. It holds the new status value, a comment, the
 * request's string ID, the integer caID, the request type and a transaction-creation flag, plus
 * the common operation input.
 */
using System;
using System.ComponentModel.DataAnnotations;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.SignatureServer.Models.Dtos;
using NortaVio.DSS.SignatureServer.Validation;

namespace NortaVio.DSS.SignatureServer.Requests
{
	public class RequestChangeRequestStatus : CreateSignServerOperationInput, IValidatableEndpointRequest
	{
		public DSSRequestStatusEnum Value { get; set; }

		public string Comment { get; set; }

		public string ID { get; set; }

		public int caID { get; set; }

		public CARequestTypeEnum Type { get; set; }

		public bool IsTransactionCreationRequest { get; set; }
	}
}
