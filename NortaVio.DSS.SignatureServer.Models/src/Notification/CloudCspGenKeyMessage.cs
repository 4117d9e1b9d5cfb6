/*
 * Success twin of CloudCspGenKeyErrorMsg: it records the same two parameters, AlgId and
 * ParamSetOid, under the CloudCspGenKey event type, so both outcomes share one parameter layout.
 */
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Notify.Messages;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.Common.Utils;
using System.Security.Claims;

namespace NortaVio.DSS.SignatureServer.Notification
{
	public class CloudCspGenKeyMessage : ServiceMessageBase
	{
		public CloudCspGenKeyMessage(ClaimsIdentity subject, uint algId, string paramSetOid)
			: base(EventTypeEnum.CloudCspGenKey, subject)
		{
			this.SetParameterOrStub(@"AlgId", algId.ToString());
			this.SetParameterOrStub(@"ParamSetOid", paramSetOid);
		}
	}
}
