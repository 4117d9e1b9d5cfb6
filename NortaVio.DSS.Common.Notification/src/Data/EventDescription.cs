/*
 * Describes one notification event: its ID, type, level, allowed destinations, critical flag and
 * three switches for user notification, admin notification and audit. It is built either from a
 * stored Event row, which copies the raw mask and the switch values, or from a NotificationEvent,
 * which keeps the default mask and sets only ID, type and usage. Each switch is governed by the
 * mask. When the matching Editable flag is set, the stored field is used; otherwise the getter
 * returns the Default flag and the setter accepts only that same value. Only name, ID, the
 * critical flag and the three switches take part in XML.
 */
using NortaVio.DSS.Common.Notification.Audit;
using NortaVio.DSS.Common.Notification.Entities;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Properties;
using System;
using System.Xml.Serialization;

namespace NortaVio.DSS.Common.Notification.Data
{
    /// <summary>
    /// Описание события
    /// </summary>
    [XmlRoot("Event")]
    public class EventDescription
    {
        /// <summary>
        /// Private fields are never serialized by XmlSerializer, so the mask does not appear in XML
        /// and a deserialized instance keeps the value set by its constructor.
        /// </summary>
        [XmlIgnore]
        private MaskEnum mask;
        /// <summary>
        /// Backing values for the switches; a getter reads them only while the matching Editable
        /// flag is set in mask.
        /// </summary>
        private bool isNotificationEnabled;
        private bool isAdminNotifyEnabled;
        private bool isAuditEnabled;

        /// <summary>
        /// Конструктор
        /// </summary>
        public EventDescription()
        {
            // 255 sets all eight low bits. The Event constructor reads its mask from a byte, so no
            // stored mask has more bits set. XmlSerializer creates instances through this
            // constructor, so deserialized objects get this mask.
            mask = (MaskEnum)255;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="evt">Информация о событии.</param>
        public EventDescription(Event evt)
        {
            if (evt == null)
            {
                throw new ArgumentNullException("evt");
            }

            ID = evt.ID;

            EventTypeEnum eventType;
            // The stored name must match an EventTypeEnum member. This overload of Enum.TryParse
            // is case-sensitive and also accepts numeric strings.
            if (!Enum.TryParse(evt.Name, out eventType))
            {
                throw new ArgumentException(
                    string.Format(Resources.ErrMsgInvalidEventName, evt.Name, evt.ID));
            }
            EventType = eventType;
            // Level, mask and destinations are cast without any range check, so undefined numbers
            // are kept unchanged.
            EventLevel = (EventLevelEnum)evt.EventLevel;
            mask = (MaskEnum)evt.Mask;
            AllowedDestinations = (DestinationTypeEnum)evt.AllowedDestinations;
            // The fields are set directly, not through the property setters, so a value that
            // contradicts a non-editable mask is stored without an exception and is then hidden by
            // the getter.
            isNotificationEnabled = evt.IsUserNotify;
            isAdminNotifyEnabled = evt.IsAdminNotify;
            isAuditEnabled = evt.IsAuditable;
            IsCritical = evt.IsCritical;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="evt">Информация о событии внутреннего модуля оповещения.</param>
        public EventDescription(NotificationEvent evt) : this()
        {
            if (evt == null)
            {
                throw new ArgumentNullException("evt");
            }

            // The this() chain supplies the default mask. Level, destinations and the switch
            // fields keep their default values on this path.
            ID = evt.Id;
            if (!Enum.TryParse(evt.Name, out EventTypeEnum eventType))
            {
                throw new ArgumentException(string.Format(Resources.ErrMsgInvalidEventName, evt.Name, evt.Id));
            }
            EventType = eventType;
            // UsageTypes is set only on this path; the Event constructor leaves it at its default.
            UsageTypes = (EventUsageEnum)evt.UsageType;
        }

        /// <summary>
        /// Направлять пользователю?
        /// </summary>
        [XmlAttribute("NotificationEnabled")]
        public bool NotificationEnabled
        {
            get
            {
                // Example: with the Editable flag set, setting true makes the getter return true.
                // Without that flag, the getter reports the Default flag whatever was stored.
                if (mask.HasFlag(MaskEnum.UserNotifyEditable))
                {
                    return isNotificationEnabled;
                }
                return mask.HasFlag(MaskEnum.UserNotifyDefault);
            }
            // XmlSerializer calls this setter while reading the NotificationEnabled attribute. XML
            // that contradicts a non-editable default therefore makes deserialization fail with
            // this exception.
            set
            {
                if (mask.HasFlag(MaskEnum.UserNotifyEditable))
                {
                    isNotificationEnabled = value;
                    return;
                }
                if (value != mask.HasFlag(MaskEnum.UserNotifyDefault))
                {
                    // The message gets !value, which here equals the fixed default, together with
                    // the event type and the property name.
                    throw new DSSNotificationEventException(string.Format(
                        NotificationMessages.ErrMsgEventPropertyImmutable, EventType, "NotificationEnabled", !value));
                }
                isNotificationEnabled = value;
            }
        }

        /// <summary>
        /// Направлять администратору?
        /// </summary>
        [XmlAttribute("AdminNotifyEnabled")]
        public bool AdminNotifyEnabled
        {
            // Same editable/default rule as NotificationEnabled, using the AdminNotify flags of
            // the mask.
            get
            {
                if (mask.HasFlag(MaskEnum.AdminNotifyEditable))
                {
                    return isAdminNotifyEnabled;
                }
                return mask.HasFlag(MaskEnum.AdminNotifyDefault);
            }
            set
            {
                if (mask.HasFlag(MaskEnum.AdminNotifyEditable))
                {
                    isAdminNotifyEnabled = value;
                    return;
                }
                if (value != mask.HasFlag(MaskEnum.AdminNotifyDefault))
                {
                    throw new DSSNotificationEventException(string.Format(
                        NotificationMessages.ErrMsgEventPropertyImmutable, EventType, "AdminNotifyEnabled", !value));
                }
                isAdminNotifyEnabled = value;
            }
        }

        /// <summary>
        /// Флаг отправки в журнал аудита
        /// </summary>
        [XmlAttribute("AuditEnabled")]
        public bool AuditEnabled
        {
            // Same editable/default rule as NotificationEnabled, using the AuditEnabled flags of
            // the mask.
            get
            {
                if (mask.HasFlag(MaskEnum.AuditEnabledEditable))
                {
                    return isAuditEnabled;
                }
                return mask.HasFlag(MaskEnum.AuditEnabledDefault);
            }
            set
            {
                if (mask.HasFlag(MaskEnum.AuditEnabledEditable))
                {
                    isAuditEnabled = value;
                    return;
                }
                if (value != mask.HasFlag(MaskEnum.AuditEnabledDefault))
                {
                    throw new DSSNotificationEventException(string.Format(
                        NotificationMessages.ErrMsgEventPropertyImmutable, EventType, "AuditEnabled", !value));
                }
                isAuditEnabled = value;
            }
        }

        /// <summary>
        /// Тип события
        /// </summary>
        [XmlAttribute("Name")]
        public EventTypeEnum EventType { get; set; }

        /// <summary>
        /// Уровень вывода в журнал аудита
        /// </summary>
        [XmlIgnore]
        public EventLevelEnum EventLevel { get; set; }

        /// <summary>
        /// Возможные получатели оповещений
        /// </summary>
        [XmlIgnore]
        public DestinationTypeEnum AllowedDestinations { get; set; }

        /// <summary>
        /// Назначение события (пользовательское, операторское и т.д.)
        /// </summary>
        [XmlIgnore]
        public EventUsageEnum UsageTypes { get; set; }

        /// <summary>
        /// Id события
        /// </summary>
        [XmlAttribute("ID")]
        public int ID { get; set; }

        /// <summary>
        /// Критическое
        /// </summary>
        [XmlAttribute("IsCritical")]
        public bool IsCritical { get; set; }
    }
}
