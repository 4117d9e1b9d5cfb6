/*
 * Plain holder for a SIM's IccId, a profile id and a phone number.
 */
namespace NortaVio.DSS.Common.UserManagementService
{
    public class SimAuthTokenInfo
    {
        public string IccId { get; set; }

        public string ProfileId { get; set; }

        public string PhoneNumber { get; set; }
    }
}
