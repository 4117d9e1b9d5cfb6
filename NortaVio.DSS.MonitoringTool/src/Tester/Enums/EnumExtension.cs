/*
 * Gives enum values readable text from DescriptionAttribute, and tests licence flags against each
 * other.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace NortaVio.DSS.MonitoringTool.Tester.Enums
{
    public static class EnumExtension
    {
        /// <summary>
        /// Returns null when the value matches no named member or when none of the members with
        /// that value carries a DescriptionAttribute. Otherwise the first such member's description
        /// is returned.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            var type = value.GetType();

            string name = Enum.GetName(type, value);

            if (name != null)
            {
                // Several names can share a value (the names the checks of 006 use): the one with the attribute gives it.
                foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => Equals(f.GetValue(null), value)))
                {
                    if (Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) is DescriptionAttribute attr)
                    {
                        return attr.Description;
                    }
                }
            }

            return null;
        }
    }

    public static class LicenceTestTypeExtensions
    {
        /// <summary>
        /// A zero on either side is unsupported. Asking for Base succeeds for any nonzero licence.
        /// For any other flag, the answer is whether the bitwise AND of the two differs from Base.
        /// </summary>
        public static bool IsSupportedLicence(this LicenceTestType licence, LicenceTestType licenceToCheck)
        {
            if (licenceToCheck == 0)
            {
                return false;
            }

            if (licence == 0)
            {
                return false;
            }


            if (licenceToCheck == LicenceTestType.Base)
            {
                return true;
            }
            return (licence & licenceToCheck) != LicenceTestType.Base;
        }
    }
}
