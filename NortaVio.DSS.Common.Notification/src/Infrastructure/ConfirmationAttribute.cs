/*
 * Marks enum fields as confirmation destinations, as on DestinationTypeEnum. CanSendOtp is false
 * unless set; it is set on SMS and Email.
 */
using System;

namespace NortaVio.DSS.Common.Notification.Infrastructure
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ConfirmationAttribute : Attribute
    {
        public bool CanSendOtp { get; set; }
    }
}
