/*
 * Plain lists of user event types and event categories, each paired with a description. Each event
 * also carries its category, which matches it to a UserEventCategoryInfo entry with the same
 * category.
 */
using System.Collections.Generic;
using NortaVio.DSS.Common.Notification.Enums;

namespace NortaVio.DSS.Common.UserManagementService
{
    public class UserEventsInfo
    {
        public List<UserEventInfo> Events { get; set; }
        public List<UserEventCategoryInfo> EventCategories { get; set; }
    }

    public class UserEventInfo
    {
        public EventTypeEnum Type { get; set; }
        public EventCategories Category { get; set; }
        public string Description { get; set; }
    }

    public class UserEventCategoryInfo
    {
        public EventCategories Category { get; set; }
        public string Description { get; set; }
    }
}
