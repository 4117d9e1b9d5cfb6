/*
 * Uses reflection to set a private static XmlReaderSettings field to false, and records in a
 * static flag that this was done so later calls do nothing.
 */
using System.Reflection;
using System.Xml;

namespace NortaVio.DSS.Common.Utils
{
    public static class DisableXmlLegacySettingsHelper
    {
        /// <summary>
        /// true - отключено
        /// </summary>
        private static bool disabled = false;
        public static void DisableXmlLegacySettings()
        {
            if (!disabled)
            {
                // If the field is not found, nothing is set, but the flag still becomes true.
                typeof(XmlReaderSettings).GetField("s_enableLegacyXmlSettings", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, false);
                disabled = true;
            }
        }
    }
}
