/*
 * Records a failed cloud key generation as a service message of type CloudCspGenKeyFailed,
 * carrying the requested algorithm and parameter set.
 */
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Notify.Messages;
using NortaVio.DSS.Common.Utils;
using System.Security.Claims;

namespace NortaVio.DSS.SignatureServer.Notification
{
	public class CloudCspGenKeyErrorMsg : ServiceMessageBase
	{
		public CloudCspGenKeyErrorMsg(ClaimsIdentity subject, uint algId, string paramSetOid)
			: base(EventTypeEnum.CloudCspGenKeyFailed, subject)
		{
			// AlgId is stored as its decimal string.
			this.SetParameterOrStub(@"AlgId", algId.ToString());
			this.SetParameterOrStub(@"ParamSetOid", paramSetOid);
		}
	}
}
