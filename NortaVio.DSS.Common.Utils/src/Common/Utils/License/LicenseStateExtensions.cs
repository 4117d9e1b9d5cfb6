/*
 * True when every bit of flag is set in value; a zero flag always matches.
 */
namespace NortaVio.DSS.Common.Utils.License
{
    public static class LicenseStateExtensions
    {
        public static bool StateHasFlag(this LicenseState value, LicenseState flag)
        {
            return (value & flag) == flag;
        }
    }
}
