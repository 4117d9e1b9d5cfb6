/*
 * Carries a user's id, display name and four policy sets: RDN, operation, access and notification.
 * All are data contracts. Each wrapper except the RDN one pairs its entries with a ChangesAllowed
 * flag. The RDN wrapper holds only a list.
 */
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.UserManagementService;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Identity.Models.User
{
    /// <summary>
    /// Информация о пользователе
    /// </summary>
    [DataContract]
    public class UmsUserInfo
    {
        /// <summary>
        /// Идентификатор пользователя
        /// </summary>
        [DataMember]
        public string UserId { get; set; }

        /// <summary>
        /// Отображаемое имя
        /// </summary>
        [DataMember]
        public string DisplayName { get; set; }

        /// <summary>
        /// RDN-политика
        /// </summary>
        [DataMember]
        public UserRdnPolicy RdnPolicy { get; set; }

        /// <summary>
        /// Политика операций
        /// </summary>
        [DataMember]
        public UserOperationPolicy OperationPolicy { get; set; }

        /// <summary>
        /// Политика доступа
        /// </summary>
        [DataMember]
        public UserAccessPolicy AccessPolicy { get; set; }

        /// <summary>
        /// Политика нотификации
        /// </summary>
        [DataMember]
        public UserNotificationPolicy NotificationPolicy { get; set; }
    }
}

namespace NortaVio.DSS.Identity.Models.User
{
    /// <summary>
    /// RDN-политика пользователя
    /// </summary>
    [DataContract]
    public class UserRdnPolicy
    {
        /// <summary>
        /// The RDN policy is only this list and has no ChangesAllowed flag, unlike the three other
        /// wrappers.
        /// </summary>
        [DataMember]
        public IList<RdnInfo> Rdns { get; set; }
    }

    /// <summary>
    /// Политика операций
    /// </summary>
    [DataContract]
    public class UserOperationPolicy
    {
        /// <summary>
        /// These are entries of the shared OperationPolicy type, wrapped here together with their
        /// own flag.
        /// </summary>
        [DataMember]
        public List<OperationPolicy> Policy { get; set; }

        [DataMember]
        public bool ChangesAllowed { get; set; }
    }

    /// <summary>
    /// Политика доступа
    /// </summary>
    [DataContract]
    public class UserAccessPolicy
    {
        /// <summary>
        /// Same shape as the operation wrapper, but holding AccessPolicy entries.
        /// </summary>
        [DataMember]
        public List<AccessPolicy> Policy { get; set; }

        [DataMember]
        public bool ChangesAllowed { get; set; }
    }

    /// <summary>
    /// Политика нотификации
    /// </summary>
    [DataContract]
    public class UserNotificationPolicy
    {
        /// <summary>
        /// Maps each event type to the notifiers used for it. A dictionary key occurs once, so
        /// every event type has a single notifier list.
        /// </summary>
        [DataMember]
        public Dictionary<EventTypeEnum, List<DssNotifier>> Policy { get; set; }

        [DataMember]
        public bool ChangesAllowed { get; set; }

        /// <summary>
        /// This list is held apart from the Policy map, so a notifier listed here need not appear
        /// under any event type.
        /// </summary>
        [DataMember]
        public List<DssNotifier> AvailableNotifiers { get; set; }
    }
}
