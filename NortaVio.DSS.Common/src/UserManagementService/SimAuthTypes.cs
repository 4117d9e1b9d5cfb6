/*
 * Result and status types for SIM-based authentication: a key-change request result, a lifecycle
 * message status in plain and REST forms, and a token transaction status with error details.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService
{
	public class SimAuthChangeKeyRequestResult
	{
		public string TransactionId { get; set; }
		public List<string> ActivationCode2 { get; set; }
	}

	[DataContract]
	public class SimAuthLifecycleMessageStatus
	{
		[DataMember]
		public byte AppletResult { get; set; }

		[DataMember]
		public bool IsCompleted { get; set; }
	}

	[DataContract]
	public class SimAuthLifecycleMessageStatusRest
	{
		[DataMember]
		public byte AppletResult { get; set; }

		[DataMember]
		public bool IsCompleted { get; set; }

		[DataMember]
		public LifecycleMessageType MessageType { get; set; }

		/// <summary>
		/// Drops MessageType and copies AppletResult and IsCompleted into the plain
		/// SimAuthLifecycleMessageStatus, for callers that use the form without a message type.
		/// </summary>
		public SimAuthLifecycleMessageStatus BackwardCompatibility()
		{
			return new SimAuthLifecycleMessageStatus
			{
				AppletResult  = AppletResult,
				IsCompleted = IsCompleted
			};
		}
	}

	/// <summary>
	/// Статус транзакции TokenAdmin
	/// </summary>
	[DataContract]
	public class SimAuthTokenMessageStatus
	{
		[DataMember]
		public int OperationResult { get; set; }

		[DataMember]
		public bool IsCompleted { get; set; }

		[DataMember]
		public bool IsError { get; set; }

		[DataMember]
		public string Error { get; set; }

		[DataMember]
		public string ErrorDescription { get; set; }
	}


}
