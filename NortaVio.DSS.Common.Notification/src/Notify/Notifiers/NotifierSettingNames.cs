/*
 * Holds the string keys that notifier settings are looked up by, covering queue size bounds, timer
 * interval, message window, thread count, TTL, enabled state and fixed destination. The
 * FixedDestiantion constant's value is FixedDestination, so settings stored under that string
 * match it.
 */
namespace NortaVio.DSS.Common.Notification.Notify.Notifiers
{
    public static class NotifierSettingNames
    {

        public const string MinQueueSize = "MinQueueSize";
        public const string MaxQueueSize = "MaxQueueSize";
        public const string TimerInterval = "TimerInterval";
        public const string MessageWindow = "MessageWindow";
        public const string ThreadCount = "ThreadCount";
        public const string TTL = "TTL";
        public const string Enabled = "Enabled";
        public const string FixedDestiantion = "FixedDestination";
    }
}
