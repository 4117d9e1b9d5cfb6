/*
 * Plain request object naming a user, the authentication methods to include and an output format.
 */
namespace NortaVio.DSS.Common.UserManagementService
{
    public class UserRawAuthDataRequest
    {
        public string UserId { get; set; }

        public string[] AuthnMethods { get; set; }

        public UserRawAuthDataFormats Format { get; set; }
    }
}
