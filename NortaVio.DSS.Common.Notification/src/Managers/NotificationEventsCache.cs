/*
 * Builds two event views from the factory's events once, at construction: one for users and one
 * for operators. Each view keeps the events whose usage flags include its role and drops those
 * whose category is outside the role's fixed list. It sorts the kept events by numeric event type.
 * Each view also lists the role's categories in their fixed order, so a category with no events
 * still appears. Later changes to the factory's events are not reflected.
 */
using NortaVio.DSS.Common.Notification.Data;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.UserManagementService;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NortaVio.DSS.Common.Notification.Managers
{
    public class NotificationEventsCache
    {
        public NotificationEventsCache(NotificationInternalManagerFactory notificationInternalManagerFactory)
        {
            // An event flagged for both User and Operator lands in both views. An event flagged
            // only User whose category is OpenSCAPI is dropped here, because UserCategories does
            // not contain it.
            UserEventsInfo = new UserEventsInfo
            {
                Events = notificationInternalManagerFactory.Events
                    .Where(e => e.UsageTypes.HasFlag(EventUsageEnum.User))
                    .Select(e =>
                    {
                        // The category comes from this lookup, not from the usage flags, so the
                        // category filter that follows can still reject an event that passed the
                        // flag check.
                        var info = e.EventType.GetUiEventDescription();
                        return new UserEventInfo
                        {
                            Type = e.EventType,
                            Category = info.Category,
                            Description = info.Description,
                        };
                    })
                    .Where(e => UserCategories.Contains(e.Category))
                    .OrderBy(e => (int)e.Type)
                    .ToList(),
                EventCategories = UserCategories
                    .Select(c => new UserEventCategoryInfo
                    {
                        Category = c,
                        Description = c.GetDescription(),
                    })
                    .OrderBy(c => UserCategories.IndexOf(c.Category))
                    .ToList(),
            };
            OperatorEventsinfo = new UserEventsInfo
            {
                Events = notificationInternalManagerFactory.Events
                    .Where(e => e.UsageTypes.HasFlag(EventUsageEnum.Operator))
                    .Select(e =>
                    {
                        var info = e.EventType.GetUiEventDescription();
                        return new UserEventInfo
                        {
                            Type = e.EventType,
                            Category = info.Category,
                            Description = info.Description,
                        };
                    })
                    .Where(e => OperatorCategories.Contains(e.Category))
                    .OrderBy(e => (int)e.Type)
                    .ToList(),
                EventCategories = OperatorCategories
                    .Select(c => new UserEventCategoryInfo
                    {
                        Category = c,
                        Description = c.GetDescription(),
                    })
                    .OrderBy(c => OperatorCategories.IndexOf(c.Category))
                    .ToList(),
            };
        }

        public UserEventsInfo UserEventsInfo { get; set; }

        public UserEventsInfo OperatorEventsinfo { get; set; }

        /// <summary>
        /// This static list is read by the constructor: its order sets the order of
        /// EventCategories, and Contains decides which events are kept.
        /// </summary>
        private static readonly List<EventCategories> UserCategories = new List<EventCategories>()
        {
            EventCategories.ClientSolution,
            EventCategories.UserMassage,
            EventCategories.SMS,
            EventCategories.Email,
            EventCategories.WNS,
            EventCategories.APNS,
            EventCategories.FCM,
            EventCategories.HMS
        };

        /// <summary>
        /// APNS, FCM and HMS are also in UserCategories, so an event in one of them that is flagged
        /// for both roles appears in both views.
        /// </summary>
        private static readonly List<EventCategories> OperatorCategories = new List<EventCategories>()
        {
            EventCategories.APNS,
            EventCategories.FCM,
            EventCategories.OpenSCAPI,
            EventCategories.HMS
        };
    }
}
