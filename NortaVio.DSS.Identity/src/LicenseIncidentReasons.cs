/*
 * String constants naming license incident reasons, which are valid-key updates or deletions and
 * method deactivations for two myDSS variants.
 */
namespace NortaVio.DSS.Identity
{
    public static class LicenseIncidentReasons
    {
        /// <summary>
        /// Each value equals its constant's name.
        /// </summary>
        public const string MyDss10ValidKeyUpdate = "MyDss10ValidKeyUpdate";
        public const string MyDss10ValidKeyDeletion = "MyDss10ValidKeyDeletion";
        public const string MyDss10MethodDeactivation = "MyDss10MethodDeactivation";
        public const string MyDss20ValidKeyDeletion = "MyDss20ValidKeyDeletion";
        public const string MyDss20MethodDeactivation = "MyDss20MethodDeactivation";
    }
}
