/*
 * Announces the outcome of creating a transaction token for a DSSActions operation. Success
 * records the transaction ID under the TransactionTokenId key and the action under
 * MessageParameters.Operation, while failure records only the action. The ClaimsIdentity
 * parameter, named subject here, is passed to the base as the identity.
 */
using System.Security.Claims;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Notify.Messages;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.Common.Utils.Messages;

namespace NortaVio.DSS.SignatureServer.Notification
{
    public class TransactionTokenCreatedMessage : ServiceMessageBase
    {
        public TransactionTokenCreatedMessage(string transactionId, DSSActions action, ClaimsIdentity subject)
                : base(EventTypeEnum.TransactionTokenCreated, subject)
        {
            SetParameter(NotificationParams.TransactionId, transactionId);
            SetParameter(MessageParameters.Operation, action);
        }
    }

    public class TransactionTokenCreationFailMessage : ServiceMessageBase
    {
        public TransactionTokenCreationFailMessage(DSSActions action, ClaimsIdentity subject)
                : base(EventTypeEnum.TransactionTokenCreateFail, subject)
        {
            SetParameter(MessageParameters.Operation, action);
        }
    }
}
