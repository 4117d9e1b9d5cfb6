/*
 * Gathers the column names of the notification tables as strings grouped by table, so queries and
 * row mapping share one spelling. Most groups use static readonly fields, which cannot be used
 * where C# needs a compile-time constant, such as attribute arguments or switch labels. Several
 * names match entity property names, such as PluginTypeID on Plugin and NotifierTypeID on
 * Notifier.
 */
namespace NortaVio.DSS.Common.Notification.Managers
{
    public static class DataTableNames
    { 
            public static class PluginTableNames
            {
                public static readonly string IDColumn = "ID";
                public static readonly string SettingsColumn = "Settings";
                public static readonly string PluginTypeColumn = "PluginTypeID";
            }

            public static class PluginTypeTableNames
            {
                public static readonly string IDColumn = "ID";
                public static readonly string NameColumn = "Name";
                public static readonly string TypeColumn = "Type";
            }

        public static class NotifierTypeTableNames
        {
            public static readonly string IDColumn = "ID";
            public static readonly string NameColumn = "Name";
        }

        public static class NotifierTableNames
        {
            public static readonly string IDColumn = "ID";
            public static readonly string SettingsColumn = "Settings";
            public static readonly string FormatterPluginIDColumn = "FormatterPluginID";
            public static readonly string TransportPluginIDColumn = "TransportPluginID";
            public static readonly string NotifierTypeColumn = "NotifierTypeID";
        }

        public static class EventsTableNames
        {
            public static readonly string IDColumn = "ID";
            public static readonly string NameColumn = "Name";
            public static readonly string EventLevelColumn = "EventLevel";
            public static readonly string MaskColumn = "Mask";
            public static readonly string AllowedDestinationsColumn = "AllowedDestinations";
            public static readonly string UserNotifyColumn = "IsUserNotify";
            public static readonly string AdminNotifyColumn = "IsAdminNotify";
            public static readonly string AuditableColumn = "IsAuditable";
        }

        public static class FixedDestinationsTableNames
        {
            public static readonly string IDColumn = "ID";
            public static readonly string AddressColumn = "Address";
            public static readonly string DestinationColumn = "Destination";
        }

        public static class TemplatesTableNames
        {
            public static readonly string IDColumn = "ID";
            public static readonly string TemplateColumn = "Template";
            public static readonly string EventIDColumn = "EventID";
            public static readonly string DestinationColumn = "Destination";
            public static readonly string RecipientColumn = "Recipient";
        }

        public static class AuditTableNames
        {
            /// <summary>
            /// These are const, unlike the other groups, so their values are compiled into every
            /// assembly that uses them; changing one means rebuilding those assemblies.
            /// </summary>
            public const string IDColumn = "ID";
            public const string LevelColumn = "EventLevel";
            public const string SourceColumn = "Source";
            public const string SourceDetailsColumn = "SourceDetails";
            public const string CodeColumn = "Code";
            public const string UserIDColumn = "UserID";
            public const string LoginColumn = "Login";
            public const string RealmColumn = "Realm";
            public const string DataColumn = "Data";
            public const string DateColumn = "Date";
            public const string ExtDataColumn = "ExtendedData";
            public const string DelegatedUserIDColumn = "DelegatedUserId";
            public const string DelegatedUserLoginColumn = "DelegatedUserLogin";
        }
    }
}
