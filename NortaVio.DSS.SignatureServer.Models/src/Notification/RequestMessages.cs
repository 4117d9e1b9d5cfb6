/*
 * Notification messages about certificate requests and revoke requests. Messages about one
 * CertRequest go through RequestMessageBase, which rejects a null request and records its ID and
 * current status name. The others derive from ServiceMessageBase and add at most an ID, a subject
 * or a token. The two status-change messages pass default(EventTypeEnum) to the base and then
 * overwrite Type. They choose a confirmed or rejected event from the new status, and for
 * certificate requests also from the previous one.
 */
using System;
using System.Security.Claims;
using NortaVio.DSS.SignatureServer.Models;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Notify.Messages;
using NortaVio.DSS.Common.Service;

namespace NortaVio.DSS.SignatureServer.Notification
{
    public class RequestChangeStatusMessage : RequestMessageBase
    {
        /// <summary>
        /// RequestMessageBase records the request's ID and status before status is null-checked and
        /// the event type is chosen. The default event type never survives construction: either
        /// InitializeEventType replaces it or an exception is thrown.
        /// </summary>
        public RequestChangeStatusMessage(CertRequest request, DSSRequestStatusEnum previousStatus, RequestStatus status,
                                          ClaimsIdentity identity)
                : base(request, default(EventTypeEnum), identity)
        {
            if (status == null)
                throw new ArgumentNullException("status");

            InitializeEventType(previousStatus, status);
        }

        /// <summary>
        /// Only the New and Delete previous statuses are accepted. For example, a previous Delete
        /// with status.Value Confirmed gives RequestDeleteConfirmed, and any other value gives
        /// RequestDeleteRejected.
        /// </summary>
        private void InitializeEventType(DSSRequestStatusEnum previousStatus, RequestStatus status)
        {
            switch (previousStatus)
            {
                case DSSRequestStatusEnum.New:
                    Type = status.Value == DSSRequestStatusEnum.Confirmed
                                   ? EventTypeEnum.NewRequestConfirmed
                                   : EventTypeEnum.NewRequestRejected;
                    break;

                case DSSRequestStatusEnum.Delete:
                    Type = status.Value == DSSRequestStatusEnum.Confirmed
                                   ? EventTypeEnum.RequestDeleteConfirmed
                                   : EventTypeEnum.RequestDeleteRejected;
                    break;

                default:
                    // Any other previous status makes the constructor throw, so no change message
                    // exists for it.
                    throw new ArgumentOutOfRangeException("previousStatus", previousStatus, null);
            }
        }
    }

    public class RequestCreatedMessage : RequestMessageBase
    {
        public RequestCreatedMessage(CertRequest request, ClaimsIdentity identity, string subject)
                : base(request, EventTypeEnum.RequestConfirmedOrCreated, identity)
        {
            Set(NotificationParams.RequestSubject, subject);
        }
    }

    public class RequestCreatedWithConfirmationMessage : RequestMessageBase
    {
        /// <summary>
        /// Stores the token ID under the TransactionTokenId key, the same key that certificate and
        /// document messages use for transaction IDs.
        /// </summary>
        public RequestCreatedWithConfirmationMessage(CertRequest request, ClaimsIdentity identity, string tokenId, string subject)
                : base(request, EventTypeEnum.RequestConfirmedOrCreatedWithConfirmation, identity)
        {
            Set(NotificationParams.RequestSubject, subject);
            Set(NotificationParams.TransactionId, tokenId);
        }
    }

    /// <summary>
    /// Failure messages carry no request data, and the with-confirmation form adds only the token
    /// ID.
    /// </summary>
    public class RequestCreateFailMessage : ServiceMessageBase
    {
        public RequestCreateFailMessage(ClaimsIdentity identity)
                : base(EventTypeEnum.RequestCreateFail, identity)
        {
        }
    }

    public class RequestCreateWithConfirmationFailMessage : ServiceMessageBase
    {
        public RequestCreateWithConfirmationFailMessage(string tokenId, ClaimsIdentity identity)
                : base(EventTypeEnum.RequestCreateWithConfirmationFail, identity)
        {
            SetParameter(NotificationParams.TransactionId, tokenId);
        }
    }

    public class RequestDeletedMessage : RequestMessageBase
    {
        public RequestDeletedMessage(CertRequest request, ClaimsIdentity identity)
                : base(request, EventTypeEnum.RequestDeleted, identity)
        {
        }
    }

    public class RequestDeletedAllMessage : ServiceMessageBase
    {
        public RequestDeletedAllMessage(ClaimsIdentity identity)
                : base(EventTypeEnum.RequestDeletedAll, identity)
        {
        }
    }

    public class RequestsRequestedMessage : ServiceMessageBase
    {
        public RequestsRequestedMessage(ClaimsIdentity identity)
                : base(EventTypeEnum.RequestsRequested, identity)
        {
        }
    }

    public class RequestRequestedMessage : RequestMessageBase
    {
        public RequestRequestedMessage(CertRequest request, ClaimsIdentity identity)
                : base(request, EventTypeEnum.RequestRequested, identity)
        {
        }
    }

    public class RequestContentRequestedMessage : ServiceMessageBase
    {
        /// <summary>
        /// Records the ID only, not a CertRequest, so no status is included.
        /// </summary>
        public RequestContentRequestedMessage(int requestId, ClaimsIdentity identity)
                : base(EventTypeEnum.RequestContentRequested, identity)
        {
            Set(NotificationParams.RequestId, requestId);
        }
    }

    /// <summary>
    /// The status is stored as the enum's name, so New becomes "New", while the ID is passed as an
    /// int.
    /// </summary>
    public class RequestMessageBase : ServiceMessageBase
    {
        public RequestMessageBase(CertRequest request, EventTypeEnum eventType, ClaimsIdentity identity)
                : base(eventType, identity)
        {
            if (request == null)
                throw new ArgumentNullException("request");

            Set(NotificationParams.RequestId, request.ID);
            Set(NotificationParams.RequestStatus, request.Status.ToString());
        }
    }

    /// <summary>
    /// Carries no request ID or previous status, so only the new status picks the event: Confirmed
    /// gives NewRevokeRequestConfirmed, and any other value gives NewRevokeRequestRejected.
    /// </summary>
    public class RevokeRequestChangeStatusMessage : ServiceMessageBase
    {
        public RevokeRequestChangeStatusMessage(RequestStatus status, ClaimsIdentity identity)
                : base(default(EventTypeEnum), identity)
        {
            if (status == null)
                throw new ArgumentNullException("status");

            Type = status.Value == DSSRequestStatusEnum.Confirmed
                           ? EventTypeEnum.NewRevokeRequestConfirmed
                           : EventTypeEnum.NewRevokeRequestRejected;
        }
    }

    public class RevokeRequestContentRequestedMessage : ServiceMessageBase
    {
        /// <summary>
        /// The revoke request ID is a string here, while RequestContentRequestedMessage takes an
        /// int, and both go under the RequestID key.
        /// </summary>
        public RevokeRequestContentRequestedMessage(string requestId, ClaimsIdentity identity)
                : base(EventTypeEnum.RevokeRequestContentRequested, identity)
        {
            Set(NotificationParams.RequestId, requestId);
        }
    }

    public class RevokeRequestsRequestedMessage : ServiceMessageBase
    {
        public RevokeRequestsRequestedMessage(ClaimsIdentity identity)
                : base(EventTypeEnum.RevokeRequestsRequested, identity)
        {
        }
    }

    public class ServicePolicyRequestedMessage : ServiceMessageBase
    {
        public ServicePolicyRequestedMessage(ClaimsIdentity identity)
                : base(EventTypeEnum.ServicePolicyRequested, identity)
        {
        }
    }
}
