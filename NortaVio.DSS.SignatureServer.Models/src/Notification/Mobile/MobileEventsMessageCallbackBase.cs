/*
 * Defines mobile event messages sent to the callback server. The base class adds a CallbackServer
 * destination with an empty address collection on top of the identity fields. Two request messages
 * then add the request id together with either an exception's message or the request status name.
 */
using System.Security.Claims;
using NortaVio.DSS.Common.Notification;
using NortaVio.DSS.Common.Notification.Enums;
using System;

namespace NortaVio.DSS.SignatureServer.Notification.Mobile
{
    public class MobileEventsMessageCallbackBase : MobileEventsMessageBase
    {
        public MobileEventsMessageCallbackBase(ClaimsIdentity identity, EventTypeEnum eventType)
            : base(identity, eventType)
        {
            // The address collection starts empty, and this class adds no addresses to it.
            Destinations.Add(DestinationTypeEnum.CallbackServer, new AddressCollection());
        }
    }
    public class UnsignedRequestSubsitutesFailMessage : MobileEventsMessageCallbackBase
    {
        protected const String valueIsNullAlias = "<не определено>";
        public UnsignedRequestSubsitutesFailMessage(ClaimsIdentity userIdentity, int requestId, Exception exc)
            : base(userIdentity, EventTypeEnum.UnsignedRequestSubsitutesFail)
        {
            Parameters.Add("RequestID", requestId.ToString());
            // exc must not be null; its Message becomes the error text sent with the event.
            Parameters.Add("MyDssErrorMsg", exc.Message);
        }
    }
    public class UnsignedRequestSubsitutesMessage : MobileEventsMessageCallbackBase
    {
        protected const String valueIsNullAlias = "<не определено>";
        public UnsignedRequestSubsitutesMessage(ClaimsIdentity userIdentity, int requestId, Common.Service.DSSRequestStatusEnum requestStatus)
            : base(userIdentity, EventTypeEnum.UnsignedRequestSubsitutes)
        {
            Parameters.Add("RequestID", requestId.ToString());
            // Enum ToString gives the member name, or the number for a value that has no named
            // member.
            Parameters.Add("RequestStatus", requestStatus.ToString());
        }
    }
}
