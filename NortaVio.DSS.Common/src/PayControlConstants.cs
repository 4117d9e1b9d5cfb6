/*
 * DssId is a static field that is neither const nor readonly, so code can reassign it at run time.
 */
namespace NortaVio.DSS.Common
{
    public static class PayControlConstants
    {
        public static string DssId = "YOUR_PAYCONTROL_SYSTEM_ID";
    }
}
